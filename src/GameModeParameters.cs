/*
 * Editor-created asset describing one game mode: its id, icon, colour, score display settings,
 * localization phrase keys for its texts, and the scene it loads.
 */
using UnityEngine;
using Lean.Localization;

[CreateAssetMenu(fileName = "GameModeParameters.asset", menuName = "Hole/Game Mode")]
public class GameModeParameters : ScriptableObject {
    /// <summary>
    /// GameModeManager matches saved ids against this field.
    /// </summary>
    public string id;

    [Space]
    public Sprite icon;
    public Color color;
    
    public bool hasBestScore;
    public string scoreFormat;
    
    [Space]
    [LeanPhraseName] public string title;
    [LeanPhraseName] public string description;
    
    [LeanPhraseName] public string loadingTitle;
    [LeanPhraseName] public string loadingDescription;

    [Space]
    [Scene] public string gameScene;
}
