public static class StringExtensions
{
    // Countdown text such as "01:05:09".
    public static string FormatTime(this string text, int hours, int minutes, int seconds)
    {
        return text + string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    // A key-safe ID: spaces become underscores.
    public static string ConvertToUnderscores(this string value)
    {
        return value.Replace(' ', '_');
    }
}
