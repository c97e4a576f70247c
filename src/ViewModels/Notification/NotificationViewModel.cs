/*
 * Loads the push notifications for the active event from a web service and exposes them, with busy
 * and no-results flags, for a list view to bind to. The constructor creates an empty collection
 * and then runs the download command at once. The command sets IsBusy, fetches JSON with the
 * stored access token, deserializes it into a new collection and clears the app badge count. An
 * empty list, a null response or any exception leaves ShowNoResults true and IsBusy false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using Plugin.Badge;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.Notification
{
    public class NotificationViewModel : BaseViewModel
    {
        #region Fields

        private bool _showNoResults;
        private bool _listViewBusy;
        private ObservableCollection<Models.DbModels.Notification> _notifications;

        private readonly INavigation _navigation;


        private ICommand _downloadNotificationCommand;

        #endregion

        #region Properties

        public bool ShowNoResults
        {
            get => _showNoResults;
            set => SetProperty(ref _showNoResults, value);
        }

        public bool ListViewBusy
        {
            get => _listViewBusy;
            set => SetProperty(ref _listViewBusy, value);
        }

        public ObservableCollection<Models.DbModels.Notification> Notifications
        {
            get => _notifications;
            set => SetProperty(ref _notifications, value);
        }

        #endregion


        public NotificationViewModel(INavigation navigation)
        {
            _navigation = navigation;

            Notifications = new ObservableCollection<Models.DbModels.Notification>();

            ListViewBusy = false;


            // Runs the load immediately; the async lambda runs synchronously up to its first
            // await, so IsBusy is already true when the constructor returns.
            DownloadNotificationCommand.Execute(null);
        }

        #region Commands

        public ICommand DownloadNotificationCommand => _downloadNotificationCommand ?? (_downloadNotificationCommand = new Command(async () =>
        {
            try
            {
                ListViewBusy = false;
                IsBusy = true;

                ShowNoResults = false;

                // App.ActiveEvent must be set before this runs; if it is null, the exception is
                // caught below.
                var responce = await HttpService.GetAsync("https://service.example/api/", "Events/GetPushNotifications", new Dictionary<string, string>() { { "eventId", App.ActiveEvent.EventId.ToString() } }, Helper.GetAuthTokenData?.AccessToken);

                if (responce != null)
                {
                    var items = JsonHelper.Deserialize<List<Models.DbModels.Notification>>(responce);

                    // Replaces the collection made in the constructor rather than adding to it, so
                    // the result goes through the Notifications setter.
                    Notifications = new ObservableCollection<Models.DbModels.Notification>(items);

                    ShowNoResults = Notifications.Count < 1;

                    IsBusy = false;

                    // The stored badge count and the icon badge are reset only after a non-null
                    // response; on failure they stay as they were.
                    Settings.BadgeCount = 0;

                    CrossBadge.Current.ClearBadge();
                }
                else
                {
                    ShowNoResults = true;

                    IsBusy = false;
                }
            }
            catch (Exception e)
            {
                // A failed load shows the "no results" state, as an empty response does.
                Console.WriteLine(e);
                ShowNoResults = true;
                IsBusy = false;
            }
        }));

        #endregion

    }
}
