// Stand-in for the Security namespace the game imports (GameSparksConnectionVerificationDisplay.cs)
// but uses no type from; it only has to exist.
namespace Security
{
    /// <summary>Marker: a namespace exists in C# only when it holds a type.</summary>
    internal static class NamespaceMarker
    {
    }
}
