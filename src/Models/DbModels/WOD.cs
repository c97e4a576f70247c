/*
 * A workout model that the UI can bind to through ViewModelBase. It stores the score type settings
 * and a date window, and it derives from them which score inputs to show and whether submissions
 * are open. Only Expand raises change notification through SetProperty; the other setters are
 * plain auto-properties, so the computed properties do not notify when their inputs change.
 */
using System;
using System.Windows.Input;
using RALVONO.Mobile.Helpers.Base;
using Xamarin.Forms;

namespace RALVONO.Mobile.Models.DbModels
{
    public class WOD : ViewModelBase
    {
        private bool _expand;
        private ICommand _expandCommand;

        public int WODId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public int EventCategoryId { get; set; }

        public string EventCategoryName { get; set; }

        public ScoreTypeEnum ScoreType { get; set; }

        /// <summary>
        /// Renders the start day, then the full end date, with a hyphen between them; a null date
        /// leaves its side of the hyphen empty.
        /// </summary>
        public string FormattedDateRange => $"{StartDate?.ToString("dd")}-{EndDate?.ToString("dd MMM yyyy")}";

        public bool ShowTimeScore => ScoreType == ScoreTypeEnum.Time;

        public bool ShowRepScore => ScoreType == ScoreTypeEnum.Reps;

        public ScoreTypeEnum ScoreTieBreakerType { get; set; }

        public bool ShowTieBreakerTimeScore =>
            IncludeTieBreaker && this.ScoreTieBreakerType == ScoreTypeEnum.Time;

        public bool ShowTieBreakerRepScore =>
            IncludeTieBreaker && this.ScoreTieBreakerType == ScoreTypeEnum.Reps;

        public bool HasHeats { get; set; }

        public bool IncludeTieBreaker { get; set; }

        public bool Expand
        {
            get => _expand;
            set => SetProperty(ref _expand, value);
        }

        /// <summary>
        /// The command is created on first access and cached, and each execution toggles Expand.
        /// </summary>
        public ICommand ExpandCommand => _expandCommand ?? (_expandCommand = new Command(e =>
        {
            Expand = !Expand;
        }));

        public bool IsOpen
        {
            get
            {
                // Closed scoring, a false DateLimit, or either date being null each means not
                // open. Otherwise the workout is open strictly after StartDate and until 24 hours
                // past EndDate, so an EndDate at midnight keeps its whole day open.
                if (ScoringRules == ScoringRules.Closed)
                    return false;

                if (!DateLimit || !(StartDate.HasValue && EndDate.HasValue))
                    return false;

                if (DateTime.Now > StartDate && DateTime.Now < EndDate.Value.AddHours(24))
                    return true;

                return false;
            }
        }

        public bool InverseIsOpen => !IsOpen;

        public bool DateLimit { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public ScoringRules ScoringRules { get; set; }
    }
}
