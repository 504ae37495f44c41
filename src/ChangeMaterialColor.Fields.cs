using UnityEngine;

public partial class ChangeMaterialColor
{
    /// <summary>
    /// The colour applied on Start, unless green-hole mode overrides it.
    /// </summary>
    public Color color = Color.white;
}
