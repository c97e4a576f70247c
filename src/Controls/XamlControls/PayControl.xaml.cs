/*
 * Shows a payment page in a web view and reacts to the URLs it navigates to. The three-argument
 * constructor loads the start URL and attaches the navigation handlers, and OnDisappearing
 * detaches them. An accept marker in a URL tracks a purchase, sends two refresh messages and
 * pushes a success page. A decline or complete marker tracks a declined purchase, alerts the user
 * and reloads the start URL.
 */
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Models.AppModels;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels;
using RALVONO.Mobile.Views.CSPages;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayControl : BaseContentPage
    {
        /// <summary>
        /// Reloaded after a declined or completed payment; when null, a placeholder string is
        /// loaded instead.
        /// </summary>
        public string StartUrl { get; set; }
        public Event Event { get; set; }
        /// <summary>
        /// This constructor adds a Close item that pops the modal, but it sets no source and
        /// attaches no handlers, so the payment checks never run on this path.
        /// </summary>
        public PayControl()
        {
            InitializeComponent();
            ToolbarItems.Add(new ToolbarItem { Text = "Close", Command = new Command(() => { Navigation.PopModalAsync(); }) });
            Title = "Registration Payment";
        }
        public PayControl(string title,string url,Event @event)
        {
            InitializeComponent();

            Title = title;

            Event = @event;

            PayWebView.Source = new UrlWebViewSource { Url = url??"TODO" };

            StartUrl = url;

            PayWebView.Navigating += PayWebViewOnNavigating;

            PayWebView.Navigated += PayWebViewOnNavigated;
        }

        protected override void OnDisappearing()
        {
            PayWebView.Navigated -= PayWebViewOnNavigated;

            PayWebView.Navigating -= PayWebViewOnNavigating;
        }

        /// <summary>
        /// Hides the loading overlay whenever any page in the web view finishes loading.
        /// </summary>
        private void PayWebViewOnNavigated(object sender, WebNavigatedEventArgs webNavigatingEventArgs)
        {
            LoadingControl.Visibility = false;
            LoadingControl.IsVisible= false;
        }

        private async void PayWebViewOnNavigating(object sender, WebNavigatingEventArgs webNavigatingEventArgs)
        {

            // The URL is lowercased before matching, so a URL like ".../LmsPaymentAccept?id=1"
            // matches. Event must be set here, or building the metadata throws.
            if (webNavigatingEventArgs !=null && !string.IsNullOrEmpty(webNavigatingEventArgs.Url) && webNavigatingEventArgs.Url.ToLower().Contains("lmspaymentaccept"))
            {

                const string eventTag = "purchase";

                var metadata = new Dictionary<object, object>

                {
                    { "EventId", Event.EventId},

                    { "EventName", Event.Name},

                };

                AnalyticsService.TrackEvent(eventTag, metadata);

                MessagingCenter.Send(new Messages(), "RefreshEvents");

                MessagingCenter.Send(new Messages(), "GetEventRegsitrationState");

                // Navigation is not cancelled, so the web view keeps loading during this
                // three-second wait before the success page is pushed.
                await Task.Delay(3000);

                Navigation.PushAsync(new RegisterSuccessEventControl("Registration",true,Event));
            }

            // This check runs even if the accept branch already ran, and either marker leads to
            // the same declined handling.
            if (webNavigatingEventArgs!=null && !string.IsNullOrEmpty(webNavigatingEventArgs.Url) && (webNavigatingEventArgs.Url.ToLower().Contains("lmsaymentdecline")
                || webNavigatingEventArgs.Url.ToLower().Contains("lmsaymentcomplete")))
            {

                const string eventTag = "purchase_declined";

                var metadata = new Dictionary<object, object>

                {
                    { "EventId", Event.EventId},

                    { "EventName", Event.Name},

                };

                AnalyticsService.TrackEvent(eventTag, metadata);

                // The alert is not awaited, so the reload below starts right away.
                Task.Run(async () =>
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Payment Failed Please Try Again");
                });

                // Reloading the start URL lets the user retry the payment.
                PayWebView.Source = new UrlWebViewSource { Url = StartUrl??"TODO" };
            }

        }
    }
}
