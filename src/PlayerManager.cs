/*
 * Maps total experience to a rank index using the RankInfos thresholds set in the inspector, and
 * returns the medal, threshold and bar color for a rank.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {
    public static PlayerManager Instance = null;
    [System.Serializable]
    public class PlayerRankInfos {
        public Sprite medal;
        public int requiredXp;
        public Color barColor;
    }
    public PlayerRankInfos[] RankInfos;
    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Returns the first rank whose requiredXp is above totalXp; with thresholds 0, 100 and 300, 50
    /// XP gives 1 and 500 XP gives the last index, 2.
    /// </summary>
    public int GetRank(int totalXp) {
        for (int i = 0; i < RankInfos.Length; ++i) {
            PlayerRankInfos r = RankInfos[i];
            if (totalXp < r.requiredXp) {
                return i;
            }
        }
        return RankInfos.Length - 1;
    }

    public PlayerRankInfos GetRankInfos(int rank) {
        // A rank past the end falls back to the first entry.
        if (rank >= RankInfos.Length) {
            return RankInfos[0];
        } else {
            return RankInfos[rank];
        }
    }
}
