/*
 * A photo entry with an id, a description, a photo string and a visibility flag.
 */
namespace RALVONO.Mobile.Models.ViewModels
{
    public class PhotoViewModel
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string Photo { get; set; }
        public bool Visible { get; set; }
    }
}
