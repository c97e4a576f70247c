namespace RALVONO.Mobile.Models.ViewModels
{
    /// <summary>
    /// The picture data under Picture.data, named in lower case as the JSON sends it.
    /// </summary>
    public class Data
    {
        public string url { get; set; }
    }
}
