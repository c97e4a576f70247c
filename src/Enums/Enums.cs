namespace RALVONO.Mobile.Enums
{
    /// <summary>
    /// Numbered by position in the t-shirt pickers: XS is 0, 3XL is 6.
    /// </summary>
    public enum TShirtSize
    {
        XS,
        S,
        M,
        L,
        XL,
        XXL,
        XXXL,
    }

    /// <summary>
    /// Numbered by position in the gender pickers: Male is 0, Female is 1.
    /// </summary>
    public enum Gender
    {
        Male,
        Female,
    }

    public enum CategoryType
    {
        Individual,
        Team,
    }
}
