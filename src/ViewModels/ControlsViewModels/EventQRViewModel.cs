using System.Collections.Generic;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    /// <summary>
    /// The registration's QR code, as an image the server draws; a judge scans it to score the
    /// registration.
    /// </summary>
    public class EventQRViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        public EventQRViewModel(INavigation navigation, int? eventRegistrationId)
        {
            _navigation = navigation;
            QRPath = HttpService.ResolveUrl("https://manage.registration-api.example/ralvono.api/", "api/registration/GetQRCode",
                new Dictionary<string, string> { { "eventRegistrationId", eventRegistrationId.ToString() } });
        }

        public string QRPath { get; }
    }
}
