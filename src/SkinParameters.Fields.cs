using UnityEngine;

/// <summary>
/// The colours, start rotation and event of a skin (the constructor in SkinParameters.cs sets the
/// colours to white).
/// </summary>
public partial class SkinParameters
{
    /// <summary>
    /// The limited event a skin belongs to; event skins show in the gallery only once unlocked.
    /// </summary>
    public enum CSVEventName
    {
        None,
        Halloween,
    }

    [Header("Colors")]
    public Color mainColor;

    public Color shadowColor;

    public Color rankingColor;

    public Color botRankingColor;

    public Color xpCircleColor;

    public Color triangleDirectionColor;

    /// <summary>
    /// Tint of the skin icon in the galleries.
    /// </summary>
    public Color skinColor;

    [Header("Preview")]
    public Vector3 startRotation;

    [Header("Event")]
    public CSVEventName eventName;
}
