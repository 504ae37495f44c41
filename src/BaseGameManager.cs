/*
 * Base class for a match: it tracks the hole, the falling objects and the reward, and leaves
 * start, capture, kill and object registration to subclasses. GameInit clears the three state
 * flags and logs the start, and GameEnd logs analytics. GameEnd reads `_currentHole`, so a
 * subclass must set it first. The same holds for CheckEndGameAchievements. Tips, animal and
 * end-of-game achievements, and day streaks are read from and written to PlayerPrefs and
 * PlayerData. The exits to scene 0 go through a full-screen ad or a rewarded ad, and the rewarded
 * path grants the stored XP reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class BaseGameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if several instances wake, the last one wins.
    /// </summary>
    public static BaseGameManager Instance = null;

    protected bool _hasGameLoaded = default;
    public bool HasGameLoaded => _hasGameLoaded;
    
    protected bool _hasGameStarted = default;
    public bool HasGameStarted => _hasGameStarted;

    public bool _hasGameEnded = default;

    protected Hole _currentHole = default;
    public Hole CurrentHole => _currentHole;

    protected HashSet<FallingObjectBehaviour> 
        _currentFallingObjects = new HashSet<FallingObjectBehaviour>();
    public HashSet<FallingObjectBehaviour> CurrentFallingObjects => _currentFallingObjects;
    
    protected Dictionary<int, Hole> _currentHoleDictionary = new Dictionary<int, Hole>();
    protected List<Hole> _currentHoles = new List<Hole>();
    public List<Hole> CurrentHoles => _currentHoles;

    [SerializeField]
    protected bool _spawnInfiniteMovableElements = true;
    public bool SpawnInfiniteMovableElements => _spawnInfiniteMovableElements;

    protected int _reward = default;
    public int Reward => _reward;
    
    protected virtual void Awake()
    {
        Instance = this;
    }

    public virtual void GameInit()
    {
        DalmevanServiceLocator.Analytics.GameStart();
        _hasGameLoaded = false;
        _hasGameStarted = false;
        _hasGameEnded = false;
    }

    public abstract void GameStart();

    /// <summary>
    /// Needs `_currentHole` and the current game mode set, or the analytics calls fail.
    /// </summary>
    public virtual void GameEnd()
    {
        DalmevanServiceLocator.Analytics.GameEnd(_currentHole.Points);
        DalmevanServiceLocator.Analytics.LogSkinUsed(_currentHole.CurrentSkinParameters.skinIndex);
        DalmevanServiceLocator.Analytics.LogGameModePlayed(GameModeManager.Instance.CurrentMode.id);
    }
    
    public abstract void RegisterFallingObject(FallingObject fo);
    public abstract void UnregisterFallingObject(FallingObject fo);
    public abstract void ProcessCapture(FallingObjectBehaviour fob, int holeId);
    public abstract void ProcessKill(int killerHoleId, int victimHoleId);

    /// <summary>
    /// Shows each tip once, in order, then random ones. With 3 tips, the counter 0, 1, 2 returns
    /// tips 0, 1, 2. From then on the counter stays at 3 and every call picks at random.
    /// </summary>
    public string GetRandomTips()
    {
        int i = PlayerPrefs.GetInt("TIPS", 0);
        
        string st = string.Empty;
        
        if (i >= StringDatabase.LIST_TIPS.Length)
        {
            st = StringDatabase.LIST_TIPS[UnityEngine.Random.Range(0, StringDatabase.LIST_TIPS.Length)];
        }
        else
        {
            st = StringDatabase.LIST_TIPS[i];
            PlayerPrefs.SetInt("TIPS", i + 1);
        }
        
        return st;
    }

    public void CheckAnimalsAchievement(string animalId, string animalName)
    {
        // The notification only shows on a new animal. A repeat capture still goes to
        // AddCapturedAnimal below.
        if (PlayerData.Instance.HasCapturedAnimal(animalId) == false)
        {
            // A fraction from 0 to 1, not a percent, and it counts the capture that has not been
            // added yet. With 4 of 20 animals captured it is 5 / 20 = 0.25.
            float comptagePourcentNotif = 
                ((float)PlayerData.Instance.GetCapturedAnimalsCount() + 1)
                / PlayerData.Instance.animalList.Length;
            
            UISkinNotification.Instance.ShowNotification(
                new UISkinNotification.NotificationContentAnimal(animalName, comptagePourcentNotif));
        }
        
        // Zoo receives the count with this capture.
        PlayerData.Instance.AddCapturedAnimal(animalId);
        AchievementManager.Instance.SetPersistentData(AchievementKeys.Zoo, PlayerData.Instance.GetCapturedAnimalsCount());
    }

    public void CheckEndGameAchievements()
    {
        AchievementManager.Instance.IncrementPersistentData(AchievementKeys.Games, 1);

        // Streak logic runs only when a "j" preference exists. Dates are compared by calendar day,
        // not by 24-hour spans.
        if (PlayerPrefs.HasKey("j"))
        {
            DateTime dt_Current = DateTime.UtcNow;
            DateTime dt_PrefPlusOne = PlayerData.Instance.GetLastTime().AddDays(1);

            // The last play was yesterday, so the streak grows by one.
            if (dt_PrefPlusOne.Day == dt_Current.Day &&
                dt_PrefPlusOne.Month == dt_Current.Month && 
                dt_PrefPlusOne.Year == dt_Current.Year)
            {
                AchievementManager.Instance.IncrementPersistentData(AchievementKeys.DaysPlayed, 1);
            }
            else
            {
                // Not yesterday: the streak resets only if the last play also wasn't today. A
                // second game on the same day leaves it as it is.
                dt_PrefPlusOne = PlayerData.Instance.GetLastTime();
                
                if (dt_PrefPlusOne.Day != dt_Current.Day ||
                    dt_PrefPlusOne.Month != dt_Current.Month || 
                    dt_PrefPlusOne.Year != dt_Current.Year)
                {
                    AchievementManager.Instance.SetPersistentData(AchievementKeys.DaysPlayed, 0);
                }
            }
        }
        
        // Must come after the comparison above, or the streak would always see today's date.
        PlayerData.Instance.SetLastTimeAsNow();

        SkinManager.Instance.RegisterSkinUse(_currentHole.CurrentSkinParameters.skinIndex);
    }

    public void LoadHome()
    {
        DalmevanServiceLocator.Ads.ShowFS(() => { SceneManager.LoadScene(0); });
    }

    public void LoadHomeWithRewarded()
    {
        // The reward is settled before the scene loads, and it is settled whether or not the ad
        // finished.
        DalmevanServiceLocator.Ads.ShowRV((b) =>
        {
            RewardAds(b);
            SceneManager.LoadScene(0);
        });
    }
    
    /// <summary>
    /// XP is granted only on a completed ad. Zeroing `_reward` stops a later call from granting it
    /// again.
    /// </summary>
    public virtual void RewardAds(bool complete)
    {
        if (complete)
        {
            RankManager.Instance.AddXpReward(_reward);
            _reward = 0;
        }
    }    
}
