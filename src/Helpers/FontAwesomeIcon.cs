namespace RALVONO.Mobile.Helpers
{
    /// <summary>
    /// Glyphs of the FontAwesome font used by the labels that set FontFamily to FontAwesome.
    /// </summary>
    public static class FontAwesomeIcon
    {
        public const string FaFacebookSquare = "\uf082";
        public const string FaInstagram = "\uf16d";
    }
}
