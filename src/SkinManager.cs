/*
 * Holds the skin list, looks skins up by index or store ID, unlocks them through achievements or
 * purchases, and counts used skins for an achievement. Unlocking writes to PlayerData and saves at
 * once, then sets the app's unlocked flag and shows a notification.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
	/// <summary>
	/// Instance of the Manager
	/// </summary>
	public static SkinManager Instance = null;

    public List<SkinParameters> Skins;
    private Dictionary<string, int> gameCountPerSkin = new Dictionary<string, int>();

    private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Returns SkinParameters if found
	/// </summary>
	/// <returns></returns>
	public SkinParameters GetSkinWithIndex(int index)
	{
        // List.Find returns the default value when no skin matches, so callers must handle a
        // missing index.
        return Skins.Find(s => s.skinIndex == index);
	}

    /// <summary>
    /// Returns SkinParameters if found
    /// </summary>
    /// <returns></returns>
    public SkinParameters GetSkinWithStoreID(string id)
    {
        return Skins.Find(s => s.storeID == id);
    }

    public void UnlockSkinWithAchievement(int index)
	{
		// A skin that is already unlocked returns early, so there is no second save or
		// notification.
		if (PlayerData.Instance.IsSkinUnlocked(index))
        {
			return;
        }

        PlayerData.Instance.SetSkinUnlocked(index);
        PlayerData.Instance.SaveData();
        SkinParameters skin = GetSkinWithIndex(index);
        App.Instance.hasUnlockedSkin = true;
        UISkinNotification.Instance.SkinUnlocked(skin, false);
    }

    public void UnlockSkinWithIAP(int index) {
        if (PlayerData.Instance.IsSkinUnlocked(index)) {
            return;
        }

        PlayerData.Instance.SetSkinUnlocked(index);
        PlayerData.Instance.SaveData();
        SkinParameters skin = GetSkinWithIndex(index);
        App.Instance.hasUnlockedSkin = true;
        // The true flag tells the notification this skin came from a purchase; the achievement
        // path passes false.
        UISkinNotification.Instance.SkinUnlocked(skin, true);
    }

	public void RegisterSkinUse(int index)
    {
		PlayerData.Instance.RegisterSkinUse(index);

		// Recounts from scratch on every call and skips default skins, so the achievement receives
		// the total of distinct non-default skins used rather than a running increment.
		int skinUsed = 0;
		foreach(SkinParameters p in Skins) {
			if(p.isDefaultSkin) {
				continue;
			}
			if(PlayerData.Instance.HasUsedSkin(p.skinIndex)) {
				++skinUsed;
			}
		}
		AchievementManager.Instance.SetPersistentData(AchievementKeys.SkinUsed, skinUsed);
	}
}
