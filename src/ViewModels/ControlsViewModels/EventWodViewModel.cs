/*
 * Loads the user's registration for one wod and submits a score for it after checking the wod's
 * scoring rules and the entered values. The constructor starts the registration load and builds
 * the 00 to 59 time values. Submit reads the loaded WodHeatRegistration, writes the time string
 * and judge fields onto it, and posts it. Both commands share IsBusy, and submit depends on the
 * load having set WodHeatRegistration first.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class EventWodViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private ICommand _submitScoreCommand;
        private WODHeatEventRigistration _wodHeatRegistration;
        private ICommand _loadWodHeatRegistrationCommand;

        public ObservableCollection<TimeValue> TimeValues { get; set; }
        public WOD Wod { get; set; }
        public string AccountId { get; set; }


        public EventWodViewModel(INavigation navigation, WOD wod, string accountId = null)
        {
            _navigation = navigation;
            Wod = wod;
            AccountId = accountId;
            // The load starts before TimeValues is built. The registration arrives only after the
            // fetch's await, so a submit before then finds it null.
            LoadWodHeatRegistrationCommand.Execute(null);

            var times = new List<TimeValue>();

            for (int i = 0; i < 60; i++)
            {
                // Each value keeps its number with a two-digit label, so 7 gets the label "07".
                times.Add(new TimeValue(i, i.ToString("D2")));
            }
            TimeValues = new ObservableCollection<TimeValue>(times);

        }

        public ICommand SubmitScoreCommand => _submitScoreCommand ?? (_submitScoreCommand = new Command(async () =>
            {

                try
                {
                    // The checks run in order, and each failure returns before IsBusy is raised,
                    // so an early return leaves the busy flag as it was.
                    if (Wod.ScoringRules == ScoringRules.JudgeAdmin)
                    {
                        UserDialogs.Instance.Toast("Scoring only available to admin.", TimeSpan.FromSeconds(5));
                        return;
                    }

                    if (Wod.ScoringRules == ScoringRules.AppJudge)
                    {
                        // Under app judging the score must come from a different member. An empty
                        // AccountId, or one equal to the current user's id, is refused.
                        if (Settings.UserId == AccountId || string.IsNullOrEmpty(AccountId))
                        {
                            UserDialogs.Instance.Toast("Scoring can only be done by another member.", TimeSpan.FromSeconds(5));
                            return;
                        }
                    }
                    


                    if (Wod.ShowRepScore)
                    {
                        // Reps must parse as an int: "12" passes, while "" or "12a" is refused. A
                        // null registration throws here and lands in the outer catch.
                        if (string.IsNullOrEmpty(WodHeatRegistration.ScoreReps) || !int.TryParse(WodHeatRegistration.ScoreReps, out int score))
                        {
                            UserDialogs.Instance.Toast("Please enter a valid Reps value.", TimeSpan.FromSeconds(5));
                            return;
                        }

                    }

                    if (Wod.ShowTimeScore)
                    {
                        // Only 0 minutes together with 0 seconds is refused, so a time of 0:45 is
                        // allowed.
                        if (WodHeatRegistration.ScoreTimeViewMinutes == 0 && WodHeatRegistration.ScoreTimeViewSeconds == 0)
                        {
                            UserDialogs.Instance.Toast("Please enter a valid time.", TimeSpan.FromSeconds(5));
                            return;
                        }
                    }


                    if (Wod.ShowTimeScore)
                    {
                        // Minutes and seconds are padded and joined as MMSS, so 3 minutes 7
                        // seconds gives "0307".
                        WodHeatRegistration.ScoreTimeString = $"{WodHeatRegistration.ScoreTimeViewMinutes.ToString("D2")}{WodHeatRegistration.ScoreTimeViewSeconds.ToString("D2")}";
                    }

                  
                    
                    
                    // The judge's full name comes from the stored user details. Any read or parse
                    // failure is swallowed and leaves JugdeUser as it was.
                    try
                    {
                        var content = await FileDataService.ReadFromFile("offlineuserdetails.json");
                        var user =  JsonHelper.Deserialize<User>(content);
                        WodHeatRegistration.JugdeUser = user.Fullname;
                    }
                    catch (Exception) { }
                    
                    // The judge id is always the signed-in user, even when the name lookup above
                    // failed.
                    WodHeatRegistration.JugdeUserId = Settings.UserId;

                    IsBusy = true;

                   // The whole registration, with its new score and judge fields, is posted along
                   // with the current access token if there is one.
                   var result =  await Helper.PostAsync("https://manage.example/scores-api/", "api/Heat/UpdateHeatRegistrationScore", WodHeatRegistration,  null, null, Helper.GetAuthTokenData?.AccessToken);

                    if (result.IsSuccess)
                    {
                        UserDialogs.Instance.Toast("Thank you, score successfully saved.", TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        // The failed result is serialized into the log, and its ErrorMessage is
                        // shown when present.
                        Helper.LogError("SubmitScoreCommand  PostAsync - " + JsonHelper.Serialize(result));
                        UserDialogs.Instance.Toast(result.ErrorMessage ?? "An Error Occured.", TimeSpan.FromSeconds(5));
                    }
                    
                     
                }
                catch (Exception e)
                {
                    UserDialogs.Instance.Toast("Could not save score. Please try again.", TimeSpan.FromSeconds(5));
                    // Sends the entered reps and time string, when the registration has loaded, with
                    // the error so failed submits can be traced.
                    Helper.LogError("SubmitScoreCommand", e, WodHeatRegistration?.ScoreReps, WodHeatRegistration?.ScoreTimeString);
                }

                IsBusy = false;
            }));

        public WODHeatEventRigistration WodHeatRegistration
        {
            get => _wodHeatRegistration;
            set => SetProperty(ref _wodHeatRegistration, value);
        }
         
        public ICommand LoadWodHeatRegistrationCommand => _loadWodHeatRegistrationCommand ?? (_loadWodHeatRegistrationCommand = new Command(async () =>
          {
              try
              {
                  IsBusy = true;

                  // AccountId may be null, as the constructor's default allows, and is passed
                  // through unchanged.
                  WodHeatRegistration = await Helper.GetUserWodRegistration(Wod.WODId, AccountId);
              }
              catch (Exception e)
              {
                  Console.WriteLine(e);
                  UserDialogs.Instance.Toast("Error loading Workouts go back and try again.", TimeSpan.FromSeconds(5));
              }

              IsBusy = false;
          }));

    }
        
}
