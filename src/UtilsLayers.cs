using UnityEngine;

/// <summary>
/// Layer helpers built on the physics collision matrix.
/// </summary>
public static class UtilsLayers
{
    /** Puts the object and all its children, at any depth, on the layer */
    public static void setLayerRecursively(GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        Transform transform = gameObject.transform;
        for (int i = 0; i < transform.childCount; i++)
        {
            setLayerRecursively(transform.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// A mask of the 32 layers that collide with the given layer in the physics collision matrix.
    /// </summary>
    public static LayerMask getCollidingLayerMask(int layer)
    {
        int mask = 0;
        for (int i = 0; i < 32; i++)
        {
            if (!Physics.GetIgnoreLayerCollision(layer, i))
            {
                mask |= 1 << i;
            }
        }
        return mask;
    }
}
