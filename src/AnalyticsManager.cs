/*
 * Sends game analytics events to outside services. Each method builds an event name, such as
 * "Rank:3" or "GameEnd:Multi:4", and passes it either to a GameAnalytics design event or to the
 * static tracking class that GameStart and GameEnd also use. Awake registers the first instance
 * with the service locator and keeps it across scene loads, so the instance methods are reached
 * through that locator while the static ones need no instance. Multiplayer game ends also go to
 * Mixpanel, but only once a cohort key exists in PlayerPrefs.
 */
using GameAnalyticsSDK;

public class AnalyticsManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// The first manager serves every scene through DalmevanServiceLocator.Analytics; later copies
    /// destroy themselves.
    /// </summary>
    private void Awake()
    {
        if (DalmevanServiceLocator.Analytics == null)
        {
            DalmevanServiceLocator.Analytics = this;
            // DontDestroyOnLoad acts on the whole GameObject, so every other component on it
            // survives scene loads as well.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void GameStart()
    {
        DalmevanSauce.OnGameStarted();
    }

    public void GameEnd(int score)
    {
        DalmevanSauce.OnGameFinished(true, score);
    }

    public static void LogCustomEvent(string evt, int count)
    {
        DalmevanSauce.TrackCustomEvent(evt);
    }

    public static void LogRankUnlocked(int rank)
    {
        GameAnalytics.NewDesignEvent(string.Format("Rank:{0}", rank), 1f);
    }

    public static void LogGameEndMulti(int playerCount)
    {
        GameAnalytics.NewDesignEvent(string.Format("GameEnd:Multi:{0}", playerCount), 1f);
        // Mixpanel tracking depends on the cohort PlayerPrefs key; without it only the
        // GameAnalytics event is sent.
        if (UnityEngine.PlayerPrefs.HasKey("DalmevanSauce_Cohort"))
        {
            mixpanel.Value values = new mixpanel.Value();
            values["value"] = 1;
            mixpanel.Mixpanel.Track("GameEnd:Multi", values);
        }
    }

    public static void LogBiggerRV(bool state)
    {
        // A true state produces "BiggerRV:Yes" and a false one "BiggerRV:No"; EndGameRV below
        // follows the same pattern.
        DalmevanSauce.TrackCustomEvent(string.Format("BiggerRV:{0}", state ? "Yes" : "No"));
    }

    public static void LogEndGameRV(bool state)
    {
        DalmevanSauce.TrackCustomEvent(string.Format("EndGameRV:{0}", state ? "Yes" : "No"));
    }

    public static void LogTrySkinRV(int index)
    {
        // No value argument is passed here, unlike the rank and skin-used events, so this design
        // event carries no numeric value.
        GameAnalytics.NewDesignEvent(string.Format("SkinRV:{0}", index));
    }

    public void LogBuySkin(int index)
    {
        GameAnalytics.NewDesignEvent(string.Format("BuySkin:{0}", index));
    }

    public void LogSkinUsed(int index)
    {
        GameAnalytics.NewDesignEvent(string.Format("Skin:{0}", index), 1f);
    }

    public void LogGameModePlayed(string modeId)
    {
        GameAnalytics.NewDesignEvent(string.Format("GameMode:{0}", modeId), 1f);
    }
}
