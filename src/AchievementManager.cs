using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the achievement data, temporary (this round, cleared by ResetTemporaryData) or
/// persistent (saved), and unlocks an achievement's skin once its data reaches the objective.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    [Serializable]
    public class EditorReferences
    {
        public Achievement[] achievements;
    }

    private const string PLAYER_PREFS_STATE = "ACHIEVEMENT_STATE_";
    private const string PLAYER_PREFS_BEST = "ACHIEVEMENT_BEST_";

    public static AchievementManager Instance = null;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private Dictionary<AchievementKeys, int> _temporaryData = new Dictionary<AchievementKeys, int>();

    /// <summary>
    /// Only the first instance survives scene loads, so a round's data reaches the game scene.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void ResetTemporaryData()
    {
        _temporaryData.Clear();
    }

    /// <summary>
    /// A round's value is saved as the key's state only when it beats it, so the state of a
    /// per-round key is its best round.
    /// </summary>
    public void SetTemporaryData(AchievementKeys key, int value)
    {
        _temporaryData[key] = value;

        if (value > GetState(key))
            SaveState(key, value);
    }

    public void IncrementTemporaryData(AchievementKeys key, int value)
    {
        _temporaryData.TryGetValue(key, out int current);
        SetTemporaryData(key, current + value);
    }

    public void SetPersistentData(AchievementKeys key, int value)
    {
        SaveState(key, value);
    }

    public void IncrementPersistentData(AchievementKeys key, int value)
    {
        SaveState(key, GetState(key) + value);
    }

    public int GetState(AchievementKeys key)
    {
        return PlayerPrefs.GetInt(PLAYER_PREFS_STATE + key, 0);
    }

    public int GetBest(AchievementKeys key)
    {
        return PlayerPrefs.GetInt(PLAYER_PREFS_BEST + key, 0);
    }

    /// <summary>
    /// Returns null when no achievement unlocks this skin.
    /// </summary>
    public Achievement GetAchievementForSkin(int skinIndex)
    {
        return Array.Find(references.achievements, a => a.skinIndex == skinIndex);
    }

    private void SaveState(AchievementKeys key, int value)
    {
        PlayerPrefs.SetInt(PLAYER_PREFS_STATE + key, value);
        if (value > GetBest(key))
            PlayerPrefs.SetInt(PLAYER_PREFS_BEST + key, value);

        // SkinManager skips skins already unlocked, so reaching an objective again does nothing.
        foreach (Achievement achievement in references.achievements)
        {
            if (achievement.key == key && value >= achievement.objective)
                SkinManager.Instance.UnlockSkinWithAchievement(achievement.skinIndex);
        }
    }
}
