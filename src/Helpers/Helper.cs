using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Interfaces;
using RALVONO.Mobile.Models.AppModels;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.EndPointModels.ResponseModels;
using RALVONO.Mobile.Models.ViewModels;
using RALVONO.Mobile.Views.LoginOrRegister;
using RALVONO.Mobile.Views.Profile;
using Xamarin.Forms;

namespace RALVONO.Mobile.Helpers
{
    /// <summary>
    /// The app's calls to its servers, the signed-in account and the input checks shared by the
    /// view models.
    /// </summary>
    public static class Helper
    {
        private const string RegistrationApi = "https://manage.registration-api.example/ralvono.api/";
        private const string ScoresApi = "https://manage.example/scores-api/";

        #region Http

        public static Task<HttpResult> PostAsync<T>(string baseUrl, string path, T body, Dictionary<string, string> form = null, Dictionary<string, string> query = null, string accessToken = null)
        {
            return SendAsync(HttpMethod.Post, baseUrl, path, HttpService.CreateContent(body, form), query, accessToken);
        }

        public static Task<HttpResult> PutAsync<T>(string baseUrl, string path, T body, Dictionary<string, string> form = null, Dictionary<string, string> query = null, string accessToken = null)
        {
            return SendAsync(HttpMethod.Put, baseUrl, path, HttpService.CreateContent(body, form), query, accessToken);
        }

        /// <summary>
        /// A refused call carries the server's Message as ErrorMessage; a call that never reached the
        /// server has none, so callers show their own text.
        /// </summary>
        private static async Task<HttpResult> SendAsync(HttpMethod method, string baseUrl, string path, HttpContent content, Dictionary<string, string> query, string accessToken)
        {
            try
            {
                var response = await HttpService.SendAsync(method, baseUrl, path, content, query, accessToken);
                var body = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                    return new HttpResult { IsSuccess = true, Data = body };

                string message = null;
                try
                {
                    message = (string)JObject.Parse(body)["Message"];
                }
                catch (Exception) { }

                return new HttpResult { IsSuccess = false, Data = body, ErrorMessage = message };
            }
            catch (HttpRequestException)
            {
                return new HttpResult { IsSuccess = false };
            }
        }

        private static async Task<T> GetAsync<T>(string baseUrl, string path, Dictionary<string, string> query = null)
        {
            return JsonHelper.Deserialize<T>(await HttpService.GetAsync(baseUrl, path, query, GetAuthTokenData?.AccessToken));
        }

        #endregion

        #region Account

        /// <summary>
        /// The stored token, or null when nobody is signed in.
        /// </summary>
        public static AuthTokenData GetAuthTokenData => string.IsNullOrEmpty(Settings.AuthenticationAccess)
            ? null
            : JsonHelper.Deserialize<AuthTokenData>(Settings.AuthenticationAccess);

        /// <summary>
        /// True when nobody is signed in or the token has run out since the last sign-in.
        /// </summary>
        public static bool NoActiveAccount => GetAuthTokenData == null ||
                                              Settings.LastSignInTime.AddSeconds(GetAuthTokenData.ExpiresIn) < DateTime.Now;

        /// <summary>
        /// Loads the signed-in user, keeps a copy in offlineuserdetails.json and their id in
        /// Settings.UserId.
        /// </summary>
        public static async Task<User> GetUserInformation()
        {
            var user = await GetAsync<User>(RegistrationApi, "api/User/GetUserInformation");
            FileDataService.WriteTofile("offlineuserdetails.json", JsonHelper.Serialize(user));
            Settings.UserId = user.AccountId;
            return user;
        }

        public static Task<User> GetUserInformation(string accountId)
        {
            return GetAsync<User>(RegistrationApi, "api/User/GetUserInformation", new Dictionary<string, string> { { "accountId", accountId } });
        }

        /// <summary>
        /// Uploads a picture for the signed-in user; the answer's Picture.data.url is where it is served.
        /// </summary>
        public static Task<HttpResult> UploadProfilePicture(byte[] photo)
        {
            return PostAsync(RegistrationApi, "api/User/UploadProfilePicture", photo, null, null, GetAuthTokenData?.AccessToken);
        }

        /// <summary>
        /// The signed-in user as last loaded, or null when none is kept.
        /// </summary>
        public static async Task<User> ReadUserInformation()
        {
            var content = await FileDataService.ReadFromFile("offlineuserdetails.json");
            return string.IsNullOrEmpty(content) ? null : JsonHelper.Deserialize<User>(content);
        }

        /// <summary>
        /// After signing in: on to the event's registration when one was asked for.
        /// </summary>
        public static Task NavigateAfterLogin(INavigation navigation, Event @event)
        {
            MessagingCenter.Send(new Messages(), "RefreshEvents");
            // The sign-in page is closed by now, so its navigation no longer reaches the screen.
            if (@event == null)
                return OpenProfile(Application.Current.MainPage.Navigation);

            App.ActiveEvent = @event;
            MessagingCenter.Send(new Messages(), "OpenRegisterEvent");
            return Task.CompletedTask;
        }

        /// <summary>
        /// The profile when signed in, else the sign-in page.
        /// </summary>
        public static Task OpenProfile(INavigation navigation)
        {
            if (NoActiveAccount)
                return navigation.PushModalAsync(App.CreatePage(new LoginRegisterPage()));

            return navigation.PushModalAsync(App.CreatePage(new ProfilePage(true)));
        }

        /// <summary>
        /// Scans an athlete's registration code and opens their wods for scoring.
        /// </summary>
        public static async Task ScanRegistration(INavigation navigation)
        {
            try
            {
                var code = await DependencyService.Get<IQRImplementation>().ScanAsync();
                if (string.IsNullOrEmpty(code))
                    return;

                var registration = JsonHelper.Deserialize<EventRegistration>(code);
                await navigation.PushModalAsync(App.CreatePage(new EventWodListControl(registration.EventId, registration.AccountId)));
            }
            catch (Exception e)
            {
                LogError("ScanRegistration", e);
                UserDialogs.Instance.Toast("This code could not be read.", TimeSpan.FromSeconds(5));
            }
        }

        public static bool ValidateEmail(string email)
        {
            return Regex.IsMatch(email ?? string.Empty, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// At least 6 characters with a digit, an upper-case and a lower-case letter.
        /// </summary>
        public static bool ValidatePassword(string password)
        {
            return password != null && password.Length >= 6 && password.Any(char.IsDigit) &&
                   password.Any(char.IsUpper) && password.Any(char.IsLower);
        }

        #endregion

        #region Events

        /// <summary>
        /// The events, narrowed by the filter's term, radius and dates once a filter was applied.
        /// </summary>
        public static Task<List<Event>> GetEvents()
        {
            var query = new Dictionary<string, string>();
            if (App.IsFilterApplied)
            {
                query.Add("searchTerm", Settings.SearchTerm);
                query.Add("radius", Settings.Radius.ToString(CultureInfo.InvariantCulture));
                query.Add("startDate", Settings.StartDateTime.ToString("yyyy-MM-dd"));
                query.Add("endDate", Settings.EndDateTime.ToString("yyyy-MM-dd"));
            }

            return GetAsync<List<Event>>(RegistrationApi, "api/Events/GetEvents", query);
        }

        public static Task<Event> GetEvent(int eventId)
        {
            return GetAsync<Event>(RegistrationApi, "api/Events/GetEvent", new Dictionary<string, string> { { "eventId", eventId.ToString() } });
        }

        /// <summary>
        /// The signed-in user's open team invites.
        /// </summary>
        public static Task<List<Invite>> GetInvites()
        {
            return GetAsync<List<Invite>>(RegistrationApi, "api/Invitation/GetInvites");
        }

        public static Task<Banner> GetRandomBanner()
        {
            return GetAsync<Banner>(RegistrationApi, "api/Banner/GetRandomBanner");
        }

        /// <summary>
        /// The signed-in user's registrations.
        /// </summary>
        public static Task<List<EventRegistration>> GetRegisteredEvents()
        {
            return GetAsync<List<EventRegistration>>(RegistrationApi, "api/registration/GetRegisteredEvents");
        }

        public static Task<List<EventRegistration>> GetRegistrations(string accountId)
        {
            return GetAsync<List<EventRegistration>>(RegistrationApi, "api/registration/GetRegistrations", new Dictionary<string, string> { { "accountId", accountId } });
        }

        /// <summary>
        /// Creates the payment for the registration and opens its checkout. False when the payment
        /// could not be created.
        /// </summary>
        public static async Task<bool> ProcessPayment(INavigation navigation, EventRegistrationResult registrationResult, decimal amount, string eventName, Event @event)
        {
            var paymentPost = await PostAsync(RegistrationApi, "api/Payment/CreatePayment", new PaymentCreateModel(registrationResult.EventRegistrationId, amount), null, null, GetAuthTokenData?.AccessToken);
            if (!paymentPost.IsSuccess)
                return false;

            var payment = JsonHelper.Deserialize<PaymentHistoryModel>(paymentPost.Data);
            var url = HttpService.ResolveUrl(RegistrationApi, "api/Payment/Checkout", new Dictionary<string, string> { { "reference", payment.PaymentReference } });
            await navigation.PushAsync(new PayControl(eventName, url, @event));
            return true;
        }

        #endregion

        #region Wods

        /// <summary>
        /// With allWods the event's whole schedule, else the wods of the account's category.
        /// </summary>
        public static Task<List<WOD>> GetUserWods(int eventId, bool allWods, string accountId)
        {
            return GetAsync<List<WOD>>(ScoresApi, "api/Wod/GetUserWods", new Dictionary<string, string>
            {
                { "eventId", eventId.ToString() },
                { "allWods", allWods.ToString() },
                { "accountId", accountId }
            });
        }

        public static Task<List<WODHeat>> GetWodHeats(int wodId)
        {
            return GetAsync<List<WODHeat>>(ScoresApi, "api/Heat/GetWodHeats", new Dictionary<string, string> { { "wodId", wodId.ToString() } });
        }

        /// <summary>
        /// The account's entry for the wod; with no account, the signed-in user's.
        /// </summary>
        public static Task<WODHeatEventRigistration> GetUserWodRegistration(int wodId, string accountId)
        {
            return GetAsync<WODHeatEventRigistration>(ScoresApi, "api/Heat/GetUserWodRegistration", new Dictionary<string, string>
            {
                { "wodId", wodId.ToString() },
                { "accountId", accountId }
            });
        }

        public static Task<List<WODHeatEventRigistration>> GetRegistrationScores(int eventRegistrationId)
        {
            return GetAsync<List<WODHeatEventRigistration>>(ScoresApi, "api/Heat/GetRegistrationScores", new Dictionary<string, string> { { "eventRegistrationId", eventRegistrationId.ToString() } });
        }

        public static Task<List<Leaderboard>> GetLeaderboard(int eventId)
        {
            return GetAsync<List<Leaderboard>>(ScoresApi, "api/Heat/GetLeaderboard", new Dictionary<string, string> { { "eventId", eventId.ToString() } });
        }

        #endregion

        /// <summary>
        /// Reports an error to the crash service with the method name and the values given.
        /// </summary>
        public static void LogError(string method, Exception exception = null, params string[] values)
        {
            Crashes.TrackError(exception ?? new Exception(method), new Dictionary<string, string>
            {
                { "Method", method },
                { "Values", string.Join("; ", values) }
            });
        }
    }
}
