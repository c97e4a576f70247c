// Stand-in for the Xam.Plugin.Badge package, which no registry here serves: only the member the
// app calls. There is no launcher icon here, so clearing the badge is written to the console.
using System;

namespace Plugin.Badge
{
    public static class CrossBadge
    {
        public static Badge Current { get; } = new Badge();
    }

    public class Badge
    {
        public void ClearBadge() => Console.WriteLine("[badge] cleared");
    }
}
