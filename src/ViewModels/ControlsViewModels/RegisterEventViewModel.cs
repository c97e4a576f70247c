/*
 * Drives the event registration screen, which offers either an individual or a team entry. The
 * constructor picks the starting mode from the event's IndividualEvent flag and creates both
 * request models stamped with the event id, so either form can be filled and submitted. Each
 * register command validates locally, posts its model with the stored access token, and
 * deserializes the returned registration result. It then records an analytics event and hands the
 * result to Helper.ProcessPayment with the matching individual or team charge. SetIndividual and
 * SetTeam keep the Individual and Team flags opposite; the two page commands call them.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.ViewModels;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class RegisterEventViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        /// <summary>
        /// Mode flags bound by the view; SetIndividual and SetTeam leave exactly one of them true.
        /// </summary>
        private bool _individual;
        private bool _team;

        private IndividualRegistrationModel _individualRegistrationModel;
        private TeamRegistrationModel _teamRegistrationModel;
        private Event _event;

        public Event Event
        {
            get => _event;
            set => SetProperty(ref _event, value);
        }

        public RegisterEventViewModel(INavigation navigation, Event @event)
        {
            _navigation = navigation;

            // The initial mode follows the event type; the page commands can switch it afterwards.
            if (@event.IndividualEvent)
                SetIndividual();
            else
                SetTeam();

            Event = @event;

            // Both models are created whatever the mode, each carrying the event id, so whichever
            // register command runs already has it.
            IndividualRegistrationModel = new IndividualRegistrationModel();
            TeamRegistrationModel = new TeamRegistrationModel();

            IndividualRegistrationModel.EventId = @event.EventId;
            TeamRegistrationModel.EventId = @event.EventId;
        }

        /// <summary>
        /// These getters build a new Command on each read, unlike the cached commands further down.
        /// </summary>
        public ICommand IndividualPageCommand => (new Command(SetIndividual));

        public ICommand TeamPageCommand => (new Command(SetTeam));

        public IndividualRegistrationModel IndividualRegistrationModel
        {
            get => _individualRegistrationModel;
            set => SetProperty(ref _individualRegistrationModel, value);
        }

        public TeamRegistrationModel TeamRegistrationModel
        {
            get => _teamRegistrationModel;
            set => SetProperty(ref _teamRegistrationModel, value);
        }

        public bool Individual
        {
            get => _individual;
            set => SetProperty(ref _individual, value);
        }

        public bool Team
        {
            get => _team;
            set => SetProperty(ref _team, value);
        }

        ICommand _registerIndiviualCommand;
        public ICommand RegisterIndiviualCommand =>
            _registerIndiviualCommand ?? (_registerIndiviualCommand = new Command(async () =>
            {
                try
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        UserDialogs.Instance.Toast("No internet connection", TimeSpan.FromSeconds(5));
                        return;
                    }

                    // An individual entry needs a Box value and a chosen category; terms are
                    // checked afterwards, so missing fields are reported first.
                    if (string.IsNullOrEmpty(IndividualRegistrationModel.Box) || !IndividualRegistrationModel.EventCategoryId.HasValue)
                    {
                        UserDialogs.Instance.Toast("Please enter required fields.", TimeSpan.FromSeconds(5));
                        return;
                    }

                    if (!IndividualRegistrationModel.AcceptedTerms)
                    {
                        UserDialogs.Instance.Toast("Please accept Terms & Conditions", TimeSpan.FromSeconds(5));
                        return;
                    }

                    IsBusy = true;

                    // The bearer token comes from the stored auth data; the ?. passes null when
                    // none is stored.
                    var individualRegistrationPost = await Helper.PostAsync("https://manage.registration-api.example/ralvono.api/","api/registration/PostIndividualRegistration", IndividualRegistrationModel, null, null, Helper.GetAuthTokenData?.AccessToken);

                    if (individualRegistrationPost.IsSuccess)
                    {
                        // The response body carries the new registration id, which both the
                        // analytics record and the payment flow use.
                        var registrationResult = JsonHelper.Deserialize<EventRegistrationResult>(individualRegistrationPost.Data);

                        AnalyticsService.TrackEvent("individual_registration_started", new Dictionary<object, object>
                        {
                          {"EventId", _event.EventId},
                          {"EventName", _event.Name},
                          {"EventRegistrationId", registrationResult.EventRegistrationId},
                        });

                        // Payment is charged at the individual rate; a false result only shows a
                        // toast, and the busy flag is still cleared below.
                        if (!await Helper.ProcessPayment(_navigation, registrationResult, Event.ChargeAmountIndividual, Event.Name, Event))
                        {
                            UserDialogs.Instance.Toast("An Error Occured.", TimeSpan.FromSeconds(5));
                        }

                    }
                    else
                    {
                        // log the error
                        Helper.LogError("RegisterIndividualCommand  PostAsync - " + JsonHelper.Serialize(individualRegistrationPost));

                        // Prefers the server's message and falls back to a generic one.
                        UserDialogs.Instance.Toast(individualRegistrationPost.ErrorMessage ?? "An Error Occured.", TimeSpan.FromSeconds(5));
                    }
                }
                catch (Exception e)
                {
                    // Any exception in the flow lands here, including one from deserializing the
                    // result or from the payment step.
                    UserDialogs.Instance.Toast("An Error Occured.", TimeSpan.FromSeconds(5));
                    // log the error
                    Helper.LogError("RegisterIndividualCommand",e);
                }

                IsBusy = false;
            }));

        ICommand _registerTeamCommand;
        public ICommand RegisterTeamCommand =>
            _registerTeamCommand ?? (_registerTeamCommand = new Command(async () =>
            {
                try
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        UserDialogs.Instance.Toast("No internet connection", TimeSpan.FromSeconds(5));
                        return;
                    }

                    // A team entry also needs a team name, besides the Box value and category an
                    // individual entry requires.
                    if (string.IsNullOrEmpty(TeamRegistrationModel.TeamName) || string.IsNullOrEmpty(TeamRegistrationModel.Box) || !TeamRegistrationModel.EventCategoryId.HasValue)
                    {
                        UserDialogs.Instance.Toast("Please enter required fields.", TimeSpan.FromSeconds(5));
                        return;
                    }

                    if (!TeamRegistrationModel.AcceptedTerms)
                    {
                        UserDialogs.Instance.Toast("Please accept terms & Conditions", TimeSpan.FromSeconds(5));
                        return;
                    }

                    // The list is rebuilt on every tap from the three optional number fields,
                    // skipping blank ones. Repeated taps therefore never pile up old numbers.
                    TeamRegistrationModel.TeamMemberCellNumbers = new List<string>();
                    if (!string.IsNullOrWhiteSpace(TeamRegistrationModel.TeamMemberCellNumber1))
                    {
                        TeamRegistrationModel.TeamMemberCellNumbers.Add(TeamRegistrationModel.TeamMemberCellNumber1);
                    }
                    if (!string.IsNullOrWhiteSpace(TeamRegistrationModel.TeamMemberCellNumber2))
                    {
                        TeamRegistrationModel.TeamMemberCellNumbers.Add(TeamRegistrationModel.TeamMemberCellNumber2);
                    }
                    if (!string.IsNullOrWhiteSpace(TeamRegistrationModel.TeamMemberCellNumber3))
                    {
                        TeamRegistrationModel.TeamMemberCellNumbers.Add(TeamRegistrationModel.TeamMemberCellNumber3);
                    }

                    // Reads the stored user details to compare phone numbers; if none are found,
                    // the self check is skipped.
                    var user = await Helper.ReadUserInformation();

                    if (user != null)
                    {
                        // Compares each entered number by exact string equality with the user's
                        // stored phone number.
                        if (TeamRegistrationModel.TeamMemberCellNumbers.Any(b => b == user.PhoneNumber))
                        {
                            UserDialogs.Instance.Toast("You cannot add yourself as a team member.", TimeSpan.FromSeconds(5));
                            return;
                        }
                    }

                    // Detects duplicates by comparing counts: numbers A, B and A give 2 distinct
                    // against 3 entered, so submission stops. Blank fields were already dropped,
                    // so two empty fields do not count as duplicates.
                    if (TeamRegistrationModel.TeamMemberCellNumbers.Distinct().Count() != TeamRegistrationModel.TeamMemberCellNumbers.Count())
                    {
                        UserDialogs.Instance.Toast("Please enter unique phone numbers.", TimeSpan.FromSeconds(5));
                        return;
                    }

                    // Busy is set only after every local check passes, so the early returns above
                    // leave it unchanged.
                    IsBusy = true;

                    var teamRegistrationPost = await Helper.PostAsync("https://manage.registration-api.example/ralvono.api/", "api/registration/PostTeamRegistration", TeamRegistrationModel, null, null, Helper.GetAuthTokenData?.AccessToken);

                    if (teamRegistrationPost.IsSuccess)
                    {
                        var registrationResult = JsonHelper.Deserialize<EventRegistrationResult>(teamRegistrationPost.Data);

                        AnalyticsService.TrackEvent("team_registration_started", new Dictionary<object, object>
                        {
                          {"EventId", _event.EventId},
                          {"EventName", _event.Name},
                          {"EventRegistrationId", registrationResult.EventRegistrationId},
                        });

                        // Same payment flow as an individual entry but charged at the team rate; a
                        // false result is also logged with the team name.
                        if (!await Helper.ProcessPayment(_navigation, registrationResult, Event.ChargeAmountTeam, Event.Name, Event))
                        {
                            UserDialogs.Instance.Toast("An Error Occured.", TimeSpan.FromSeconds(5));

                            // log the error
                            Helper.LogError("openPayment - " + TeamRegistrationModel.TeamName);
                        }

                    }
                    else
                    {
                        // log the error
                        Helper.LogError("PostTeamRegistration - " + JsonHelper.Serialize(teamRegistrationPost));
                        
                        // Shows the server's message when present, otherwise a generic one.
                        UserDialogs.Instance.Toast(teamRegistrationPost.ErrorMessage ?? "An Error Occured.", TimeSpan.FromSeconds(5));
                    }
                }
                catch (Exception e)
                {
                    UserDialogs.Instance.Toast("An Error Occured.", TimeSpan.FromSeconds(5));
                    // log the error
                    Helper.LogError("RegisterTeamCommand - " + TeamRegistrationModel.TeamName, e);
                }

                IsBusy = false;
            }));

        ICommand _openTermsCommand;
        public ICommand OpenTermsCommand =>
          _openTermsCommand ?? (_openTermsCommand = new Command(() =>
            {
                // Opens the current event's terms as a modal page.
                _navigation.PushModalAsync(new EventTermsControl(Event).CreatePage());
            }));

        /// <summary>
        /// Called by the constructor and IndividualPageCommand to show the individual form.
        /// </summary>
        public void SetIndividual()
        {
            Individual = true;
            Team = false;
        }
        /// <summary>
        /// Called by the constructor and TeamPageCommand to show the team form.
        /// </summary>
        public void SetTeam()
        {
            Team = true;
            Individual = false;
        }
    }
}
