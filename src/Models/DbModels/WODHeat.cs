/*
 * A heat within a workout, holding its schedule slot, its capacity counts and the registrations
 * assigned to it. SetScoreItems must be called with the parent WOD to copy that workout's
 * tie-breaker visibility flags onto every registration, because each registration holds those
 * flags as plain settable properties.
 */
using System;
using System.Collections.Generic;
using RALVONO.Mobile.Helpers.Base;

namespace RALVONO.Mobile.Models.DbModels
{
    public class WODHeat : ViewModelBase
    {
        public void SetScoreItems(WOD wod)
        {
            // A heat with no registration list is left untouched.
            if(this.WODHeatEventRigistrations == null)
                return;

            foreach (var wodHeatEventRigistration in this.WODHeatEventRigistrations)
            {
                wodHeatEventRigistration.ShowTieBreakerRepScore = wod.ShowTieBreakerRepScore;
                wodHeatEventRigistration.ShowTieBreakerTimeScore = wod.ShowTieBreakerTimeScore;
            }
        }

        public int WODHeatId { get; set; }

        public string Name { get; set; }

        public int Number { get; set; }

        public DateTimeOffset? DateTime { get; set; }

        public string DateTimeString => DateTime?.ToString("HH:mm dd/MM");

        public int MaxMembers { get; set; }

        public int AssignedMembers { get; set; }

        public int? WODId { get; set; }

        public string WODName { get; set; }

        public List<WODHeatEventRigistration> WODHeatEventRigistrations { get; set; }
    }
}
