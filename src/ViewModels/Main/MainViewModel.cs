/*
 * Exposes one command that pushes a new SearchEventsPage onto the navigation stack given to the
 * constructor.
 */
using System.Windows;
using System.Windows.Input;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models;
using RALVONO.Mobile.Views.Events;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.Main
{
    public class MainViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private ICommand _skipCommand;

        public MainViewModel(INavigation navigation)
        {
            _navigation = navigation;
        }

        #region Skip

        /// <summary>
        /// Created on first read and cached in _skipCommand, so every later read returns the same
        /// instance.
        /// </summary>
        public ICommand SkipCommand => _skipCommand ?? (_skipCommand = new Command(() =>
        {
            _navigation.PushAsync(new SearchEventsPage());
        }));

        #endregion


    }
}
