// Stand-in for the Microsoft.AppCenter, .Analytics and .Crashes packages, which no registry here
// serves: only the members the app and its start program call. There is no analytics or crash
// service here, so what the app sends is written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine("[appcenter] started " + string.Join(", ", services.Select(s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.WriteLine($"[analytics] {name} {string.Join(", ", properties ?? new Dictionary<string, string>())}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.WriteLine($"[crashes] {exception.Message} {string.Join(", ", properties ?? new Dictionary<string, string>())}");
        }
    }
}
