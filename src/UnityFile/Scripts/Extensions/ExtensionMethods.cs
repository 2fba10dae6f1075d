using UnityEngine;

public static class ExtensionMethods
{
    public static bool IsLayerInLayerMask(this LayerMask mask, int layer)
    {
        return (mask & (1 << layer)) != 0;
    }
}
