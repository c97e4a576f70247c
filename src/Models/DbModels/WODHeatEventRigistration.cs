/*
 * One registration's place in a heat, with its workout details, scores and judge. The main-score
 * visibility flags come from WodScoreType, while the tie-breaker flags must be set from outside,
 * as WODHeat.SetScoreItems does from the WOD.
 */
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.ViewModels;

namespace RALVONO.Mobile.Models.DbModels
{
    public class WODHeatEventRigistration : ViewModelBase
    {
        public int WODHeatEventRigistrationId { get; set; }

        /// <summary>
        /// Shows the workout name when ShowWodName is set, and otherwise the registrant's display
        /// name.
        /// </summary>
        public string DisplayValue => ShowWodName ? WodName : EventRegistrationDisplayName;
        public bool ShowWodName { get; set; }

        public int EventRegistrationId { get; set; }

        public int? WODHeatId { get; set; }
        public string WodHeatName { get; set; }

        public int? WODId { get; set; }
        public string WodName { get; set; }
        public string WodDescription { get; set; }
        public string WodLink { get; set; }

        public ScoreTypeEnum WodScoreType { get; set; }

        public string EventRegistrationDisplayName { get; set; }

        public bool EventRegistrationIndividual { get; set; }

        public bool EventRegistrationTeam { get; set; }

        public string AccountId { get; set; }

        public int ScoreTimeSeconds { get; set; }
        /// <summary>
        /// Sorting key: a zero time counts as no score and becomes 9999999, so in ascending order
        /// it sorts after every real time.
        /// </summary>
        public int ScoreTimeSecondForOrder => ScoreTimeSeconds == 0 ? 9999999 : ScoreTimeSeconds;

        public int ScoreTimeViewSeconds { get; set; }

        public int ScoreTimeViewMinutes { get; set; }

        public string ScoreTimeString { get; set; }

        public string ScoreTimeDisplay { get; set; }

        public string TieBreakerScoreTimeDisplay { get; set; }

        public string ScoreReps { get; set; }

        /// <summary>
        /// Empty, null or non-numeric ScoreReps yields 0. For example, "42" gives 42 and "abc"
        /// gives 0.
        /// </summary>
        public int ScoreRepsInt => int.TryParse(ScoreReps, out var result) ? result : 0;

        /// <summary>
        /// A null ScoreReps still produces the text " Reps".
        /// </summary>
        public string ScoreRepsDisplay => $"{ScoreReps} Reps";

        public int TieBreakerScoreTimeSeconds { get; set; }

        public string TieBreakerScoreTimeString { get; set; }

        public string TieBreakerScoreReps { get; set; }

        public string TieBreakerScoreRepsDisplay => $"{TieBreakerScoreReps} Reps";

        public bool ShowTimeScore => WodScoreType == ScoreTypeEnum.Time;

        public bool ShowRepScore => WodScoreType == ScoreTypeEnum.Reps;

        public bool ShowTieBreakerTimeScore { get; set; }

        public bool ShowTieBreakerRepScore { get; set; }

        public string JugdeUser { get; set; }

        public string JugdeUserId { get; set; }
    }
}
