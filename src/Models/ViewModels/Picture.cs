/*
 * Wraps a single data object under a lowercase data property.
 */
namespace RALVONO.Mobile.Models.ViewModels
{
    public class Picture
    {
        public Data data { get; set; }
    }
}
