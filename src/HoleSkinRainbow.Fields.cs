using UnityEngine;

public partial class HoleSkinRainbow
{
    /// <summary>
    /// One colour per renderer, in the same order.
    /// </summary>
    public Color[] colors;

    private Vector3[] localPositions;

    private Vector3[] localScales;
}
