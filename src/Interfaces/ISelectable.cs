/*
 * Gives items a settable selection flag that other code can read or toggle.
 */
namespace RALVONO.Mobile.Interfaces
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
