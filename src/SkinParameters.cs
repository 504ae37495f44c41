/*
 * Asset holding one skin's prefab, colors, XP circle settings, icon and availability flags; it is
 * created from the Hole/Skin asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SkinParameters.asset", menuName = "Hole/Skin")]
public partial class SkinParameters : ScriptableObject
{
    [Header("Prefab")]
    public HoleSkin skinPrefab;

    [Header("XP Circle")]
    public float xpCircleScale = 1f;

    public int xpCircleLayer;

    [Header("Misc")]
    public bool enableRotation = true;

    public float triangleDirectionOffset = 0.82f;

    public Sprite skinIcon;

    public int skinIndex;

    public string storeID;

    public bool isDefaultSkin;

    public bool isAvailableForBots = true;

    public bool isAvailableForRVTrying = true;

    public bool isEventSkin;

    /// <summary>
    /// The constructor sets every color to white and the start rotation to zero. Unity then
    /// overwrites these with serialized values when an asset loads, so the defaults only show on
    /// newly created assets.
    /// </summary>
    public SkinParameters()
    {
        mainColor = Color.white;
        shadowColor = Color.white;
        rankingColor = Color.white;
        botRankingColor = Color.white;
        xpCircleColor = Color.white;
        triangleDirectionColor = Color.white;
        skinColor = Color.white;
        startRotation = Vector3.zero;
    }
}
