using Xamarin.Forms;

namespace RALVONO.Mobile.Controls.CsControls
{
    /// <summary>
    /// Label whose Text is HTML; the platform's renderer draws the markup.
    /// </summary>
    public class HtmlLabel : Label
    {
    }
}
