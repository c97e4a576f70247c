/*
 * Edits the event search filters (date range, radius and search term) and writes each change
 * straight into Settings as it is set. Done checks the range, broadcasts a "filter" message
 * through MessagingCenter, marks the filter as applied and closes the modal. Close only closes it,
 * so values already written to Settings stay.
 */
using System;
using System.Windows.Input;
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class FilterControlViewModel : BaseViewModel
    {
        private bool _didValueChange;
        private readonly INavigation _navigation;

        /// <summary>
        /// The fields start from the stored settings, so the control opens on the last saved
        /// filter.
        /// </summary>
        private double _radius = Settings.Radius;
        private string _radiusText;
        private string _searchTerm = Settings.SearchTerm;
        private DateTime _endDateTime = Settings.EndDateTime;
        private DateTime _startDateTime = Settings.StartDateTime;
        private ICommand _resetFiltersCommand;
        private ICommand _closeCommand;
        private ICommand _doneCommand;
        public string RadiusText
        {
            get => _radiusText;
            set => SetProperty(ref _radiusText, value);
        }
        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                SetProperty(ref _searchTerm, value);
                Settings.SearchTerm = _searchTerm;
            }
        }
        public double Radius
        {
            get => _radius;
            set
            {
                _didValueChange = true;
                SetProperty(ref _radius, value);
                // Rounding happens after SetProperty, so the field and Settings hold whole
                // numbers. For example, 37.6 becomes 38 and shows "38 KM", while anything above
                // 50, such as 51, shows "Everywhere".
                _radius = Math.Round(_radius);
                Settings.Radius = _radius;
                RadiusText = _radius <= 50 ? string.Format("{0} KM", _radius) : "Everywhere";
            }
        }
        public DateTime EndDateTime
        {
            get => _endDateTime;
            set
            {
                _didValueChange = true;
                SetProperty(ref _endDateTime, value);
                Settings.EndDateTime = _endDateTime;
            }
        }
        public DateTime StartDateTime
        {
            get => _startDateTime;
            set
            {
                _didValueChange = true;
                SetProperty(ref _startDateTime, value);
                Settings.StartDateTime = _startDateTime;
                // This keeps the end after the start: moving the start to the 10th while the end
                // is the 9th or 10th sets the end to the 11th. The write goes through the
                // EndDateTime setter, so it is saved to Settings too.
                if (EndDateTime == _startDateTime || EndDateTime < _startDateTime)
                    EndDateTime = _startDateTime.AddDays(1);
            }
        }

        public FilterControlViewModel(INavigation navigation)
        {
            _navigation = navigation;
            // Shows the stored radius before the slider moves.
            Radius = _radius;
        }

        public ICommand ResetFiltersCommand => _resetFiltersCommand ?? (_resetFiltersCommand = new Command(() =>
        {
            StartDateTime = DateTime.Now;
            // The range is at least one day, as the start setter keeps it.
            EndDateTime = StartDateTime.AddDays(1);
            // 50 is the largest radius still shown in kilometres rather than as "Everywhere".
            Radius = 50;
        }));



        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new Command(() =>
        {
            _navigation.PopModalAsync();

        }));



        public ICommand DoneCommand => _doneCommand ?? (_doneCommand = new Command(async () =>
         {
             // The end setter does not compare against the start, so an end set directly before
             // the start is caught here, before any message is sent.
             if(EndDateTime < StartDateTime)
             {
                 await UserDialogs.Instance.AlertAsync("End date cannot be less than start date", "Error");
                 return;
             }
             MessagingCenter.Send(new MessagingService() { Message = "filter" }, "filter");
             // The flag is set only after the message is sent, and only when the range passed the
             // check above.
             App.IsFilterApplied = true;
             await _navigation.PopModalAsync();
         }));

    }
}
