namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// One entry of the minute and second pickers: the number and its two-digit text.
    /// </summary>
    public class TimeValue
    {
        public TimeValue(int key, string value)
        {
            Key = key;
            Value = value;
        }

        public int Key { get; }

        public string Value { get; }
    }
}
