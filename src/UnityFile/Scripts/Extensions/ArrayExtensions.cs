/*
 * Builds debug strings from arrays: the array's own ToString and a colon, then each element
 * wrapped as a newline, an opening brace, the element text, a newline and a closing brace.
 */
using System.Text;

public static class ArrayExtensions
{
    public static string ToElementsString<TArray>(this TArray[] array)
    {
        StringBuilder stringBuilder = new StringBuilder(array.Length * 3 + 1); // N lines + bracket
        
        stringBuilder.Append(array.ToString() + ":");

        for (int i = 0; i < array.Length; i++)
        {
            stringBuilder.Append("\n{");
            // A null element throws here, because ToString is called on every element.
            stringBuilder.Append(array[i].ToString());
            stringBuilder.Append("\n}");
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes at most elementsQuantityExtremum elements and appends "..." when more exist. With 10
    /// elements and a limit of 7, seven entries are written followed by "...". A limit of 0 writes
    /// no entries and adds "..." for any non-empty array.
    /// </summary>
    public static string ToElementsString<TArray>(this TArray[] array, int elementsQuantityExtremum)
    {
        StringBuilder stringBuilder = new StringBuilder(array.Length * 3 + 2); // N lines + lower bound + upper bound

        stringBuilder.Append(array.ToString() + ":");

        for (int i = 0; i < array.Length && i < elementsQuantityExtremum; i++)
        {
            stringBuilder.Append("\n{");
            stringBuilder.Append(array[i].ToString());
            stringBuilder.Append("\n}");
        }

        if (array.Length > elementsQuantityExtremum)
        {
            stringBuilder.Append("...");
        }

        return stringBuilder.ToString();
    }
}
