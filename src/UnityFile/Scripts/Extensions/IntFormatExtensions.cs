using System.Globalization;

public static class IntFormatExtensions
{
    // An amount for display, thousands grouped with a space: "12 345".
    public static string FormatToString(this int value)
    {
        NumberFormatInfo numberFormat = new NumberFormatInfo();
        numberFormat.NumberGroupSeparator = " ";
        return value.ToString("N0", numberFormat);
    }
}
