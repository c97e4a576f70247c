namespace RALVONO.Mobile.Interfaces
{
    /// <summary>
    /// When we need to measure font length while scrolling on a ListView, we can first use
    /// iOS or Android specific built-in methods of each platform to calculate for each text 
    /// element on a list.
    /// </summary>
    public interface ITextMeter
    {
        /// <summary>
        /// Uses an iOS or Android specific built-in method that allows to calculate the height of a text string given
        /// the font, width, font size and font name.
        /// </summary>
        /// <returns>The text size.</returns>
        /// <param name="text">The Text string to measure.</param>
        /// <param name="width">Width.</param>
        /// <param name="fontSize">Font size.</param>
        /// <param name="fontName">Font name.</param>
        double MeasureTextSize(string text, double width, double fontSize, string fontName = null);
    }
}
