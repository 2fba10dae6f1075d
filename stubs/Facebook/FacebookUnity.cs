// Stand-in for the Facebook SDK namespace Facebook.Unity, which five game files import but use no
// type from; it only has to exist.
namespace Facebook.Unity
{
    /// <summary>Marker: a namespace exists in C# only when it holds a type.</summary>
    internal static class NamespaceMarker
    {
    }
}
