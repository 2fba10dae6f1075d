/*
 * Formats a float with two decimals: 1234.5 gives "1234.50" and 0.5 gives ".50".
 */
using UnityEngine;

public static class FloatExtensions
{
    public static string ToCurrencyString(this float value)
    {
        return string.Format("{0:#.00}", value);
    }
}
