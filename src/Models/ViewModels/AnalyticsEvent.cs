/*
 * Pairs an analytics event name with an untyped key-value data dictionary.
 */
using System.Collections.Generic;
namespace RALVONO.Mobile.Models.ViewModels
{
    public class AnalyticsEvent
    {
        public string Name { get; set; }
        public Dictionary<object, object> Data { get; set; }
    }
}
