using Xamarin.Forms;

namespace RALVONO.Mobile.Controls.CsControls
{
    public enum BarThemeTypes
    {
        Light,
        DarkWithAlpha,
        DarkWithoutAlpha,
    }

    /// <summary>
    /// Tabbed page with its tabs in a bar at the bottom; the platform's renderer reads the bar's
    /// theme and whether every tab keeps its label (FixedMode).
    /// </summary>
    public class BottomBarPage : TabbedPage
    {
        public bool FixedMode { get; set; }

        public BarThemeTypes BarTheme { get; set; }
    }
}
