/*
 * Uses the same formatting as the int version for long values: C0 with an empty currency symbol
 * and space grouping, so 12345678 gives "12 345 678".
 */
using System.Globalization;
using TMPro;
using UnityEngine;

public static class LongExtensions
{
    public static string ToCurrencyString(this long value)
    {
        NumberFormatInfo numberFormat = new NumberFormatInfo();
        numberFormat.CurrencyGroupSeparator = " ";
        numberFormat.CurrencySymbol = string.Empty;
        return value.ToString("C0", numberFormat);
    }
}
