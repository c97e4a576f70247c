/*
 * Holds the map pins as an observable collection for the map control to bind to. Its command only
 * clears the busy flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Acr.UserDialogs;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class MapPinsControlViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private ObservableCollection<MyPosition> _events;
        private ICommand _registerEventCommand;

        public ObservableCollection<MyPosition> Events
        {
            get => _events;
            set
            {
                _events = value;
                SetProperty(ref _events, value);

            }
        }

        public MapPinsControlViewModel(INavigation navigation, IEnumerable<MyPosition> pins)
        {
            _navigation = navigation;
            // The given pins are copied into a new collection, so later changes to the source
            // sequence do not appear on the map.
            Events = new ObservableCollection<MyPosition>(pins);
        }

        public ICommand RegisterEventCommand => _registerEventCommand ?? (_registerEventCommand = new Command(async () =>
         {
             IsBusy = false;
         }));


    }
}
