/*
 * Holds a single text message as a one-property model object.
 */
namespace RALVONO.Mobile.Models.AppModels
{
    public class Messages
    {
        public string Message { get; set; }
    }
}
