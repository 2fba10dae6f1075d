/*
 * Formats an int as a whole number with no currency symbol and spaces between thousands, so
 * 1000000 becomes "1 000 000".
 */
using System.Globalization;
using UnityEngine;

public static class IntExtensions
{
    public static string ToCurrencyString(this int value)
    {
        NumberFormatInfo numberFormat = new NumberFormatInfo();
        numberFormat.CurrencyGroupSeparator = " ";
        numberFormat.CurrencySymbol = string.Empty;
        return value.ToString("C0", numberFormat);
    }
}
