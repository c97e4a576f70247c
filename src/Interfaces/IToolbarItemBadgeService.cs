/*
 * Declares setting a text badge, with background and text colors, on a page's toolbar item.
 */
using Xamarin.Forms;

namespace RALVONO.Mobile.Interfaces
{
    public interface IToolbarItemBadgeService
    {
        void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor);
    }
}
