/*
 * Declares Firebase event logging with only an event ID, one named parameter value, or a
 * dictionary of parameters.
 */
using System.Collections.Generic;

namespace RALVONO.Mobile.Interfaces
{
    public interface IFirebaseImplementation
    {
        void LogEvent(string eventId);
        void LogEvent(string eventId, string paramName, string value);
        void LogEvent(string eventId, IDictionary<string, string> parameters);

    }
}
