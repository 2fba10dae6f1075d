// Stand-in for the GameSparks.RT namespace (real-time services): two game files import it and use nothing from it.
namespace GameSparks.RT
{
    // Marker only: it makes the namespace exist.
    internal static class NamespaceMarker
    {
    }
}
