using UnityEngine;

/// <summary>
/// Unlocks a skin once the data under its key reaches the objective.
/// </summary>
[CreateAssetMenu(fileName = "Achievement.asset", menuName = "Hole/Achievement")]
public class Achievement : ScriptableObject
{
    public AchievementKeys key;

    public int objective;

    public int skinIndex;

    /// <summary>
    /// Translation key or text; {0} takes the objective, e.g. "Eat {0} people in one game".
    /// </summary>
    public string description;

    public bool hasProgression;

    public bool hasBestScore;

    public string GetDescription()
    {
        return string.Format(LocalizationManager.GetTranslation(description), objective);
    }

    public int GetObjective()
    {
        return objective;
    }

    /// <summary>
    /// The key's state, capped at the objective.
    /// </summary>
    public int GetCurrentState()
    {
        return Mathf.Min(AchievementManager.Instance.GetState(key), objective);
    }

    public int GetBest()
    {
        return AchievementManager.Instance.GetBest(key);
    }
}
