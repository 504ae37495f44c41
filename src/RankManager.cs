/*
 * Converts the player's saved total XP into a cached rank and the XP left within it, then reports
 * the rank to achievements. AddXpReward saves XP at once but only tracks it in a pending total.
 * CashInXpReward clears that total and recomputes the rank.
 */
using UnityEngine;

public class RankManager : MonoBehaviour {
    public static RankManager Instance;
    
    private int _cachedRank;
    private int _cachedXp;
    private int _xpReward;

    [SerializeField] public EditorReferences references = new EditorReferences();

    [System.Serializable]
    public class EditorReferences {
        public RankParameters[] ranks = null;
    }
    
    [System.Serializable]
    public class RankParameters {
        public Sprite icon;
        public Color mainColor;
        public int xpRequired;
    }

    public int CachedRank => _cachedRank;

    public int CachedXp => _cachedXp;

    public int XpReward => _xpReward;

    void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            CalculatePlayerRank();
        } else {
            Destroy(gameObject);
        }
    }

    private void CalculatePlayerRank() {
        _cachedXp = PlayerData.Instance.Xp;
        _cachedRank = 1;
        
        // Index 0 is skipped. Each later rank whose cost the remaining XP covers subtracts that
        // cost, so thresholds are per rank, not cumulative.
        for (int i = 1; i < references.ranks.Length; i++) {
            if (_cachedXp >= references.ranks[i].xpRequired) {
                _cachedXp -= references.ranks[i].xpRequired;
                _cachedRank++;
            }
        }

        // Leftover XP keeps levelling at the last rank's cost. With four ranks, a last cost of 100
        // and 250 XP left, factor is 2, the rank becomes 6 and 50 XP remains.
        if (_cachedXp >= references.ranks[references.ranks.Length - 1].xpRequired) {
            int lastRankXpRequired = references.ranks[references.ranks.Length - 1].xpRequired;
            int factor = Mathf.FloorToInt((float)_cachedXp / lastRankXpRequired);
            _cachedRank = (references.ranks.Length) + factor;
            _cachedXp = _cachedXp - (lastRankXpRequired * factor);
        }
        
        AchievementManager.Instance.SetPersistentData(AchievementKeys.Rank, _cachedRank);
    }

    public RankParameters GetRankParameters(int rank) {
        // Ranks beyond the table, such as those from the overflow above, use the last entry's
        // parameters.
        rank = Mathf.Clamp(rank, 0, references.ranks.Length - 1);
        return references.ranks[rank];
    }

    public void AddXpReward(int reward) {
        _xpReward += reward;
        PlayerData.Instance.Xp += reward;
        PlayerData.Instance.SaveData();
    }

    public void CashInXpReward() {
        _xpReward = 0;
        CalculatePlayerRank();
    }
}
