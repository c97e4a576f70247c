// Stand-in for the Xam.Plugin.Connectivity package, which no registry here serves: only the
// member the app reads. The phone stand-in has a network while this process has one.
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity
    {
        public bool IsConnected { get; set; } = true;
    }
}
