/*
 * Carries a single image URL as a one-property model object.
 */
namespace RALVONO.Mobile.Models.AppModels
{
    public class Setup
    {
        public string ImageUrl { get; set; }
    }
}
