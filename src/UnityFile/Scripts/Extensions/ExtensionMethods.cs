/*
 * Tests a layer's bit in a LayerMask, and builds a vector from the source's x and the target's y
 * and z.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static bool IsLayerInLayerMask(this LayerMask mask, int layer)
    {
        return (mask & (1 << layer)) != 0;
    }

    public static Vector3 CopyXtoTarget(this Vector3 source, Vector3 target)
    {
        return new Vector3(source.x, target.y, target.z);
    }
}
