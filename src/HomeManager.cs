/*
 * Sets up the home scene and routes its UI events. Awake publishes the instance so home components
 * can call back into it. Start initialises the level bar, pseudo, play area and hole, shows the
 * ads, and records the start time. InitializeLevel shows the cached rank, then plays any pending
 * XP reward as either a rank-up or a plain fill. Play and PlayBigger ignore taps for 2 seconds,
 * set the big-start flag, and LaunchGame chooses and saves a map before loading the mode's scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeManager : MonoBehaviour
{
    /// <summary>
    /// Serialized group of the home scene's components, assigned in the Inspector.
    /// </summary>
    [Serializable]
    public class EditorReferences
    {
        public HomeLevel level;
        public HomePseudo pseudo;
        public HomeSettings settings;
        public HomeSkins skins;
        public HomeModes modes;
        public HomePlay play;

        [Space]
        public HomeHole hole;
    }

    /// <summary>
    /// Assigned in Awake, so the last instance to wake wins; HomeModes calls OnChangeGameMode and
    /// DisplayHomeUI through it.
    /// </summary>
    public static HomeManager Instance;

    [SerializeField]
    public EditorReferences references = new EditorReferences();
    

    /// <summary>
    /// realtimeSinceStartup ignores timeScale, so the 2 s guard in Play and PlayBigger holds even
    /// while the game is paused.
    /// </summary>
    private float _startHomeTime;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        InitializeLevel();
        InitializePseudo();
        InitializePlay();
        InitializeHole();

        DalmevanServiceLocator.Ads.ShowGDPRBanner();
        DalmevanServiceLocator.Ads.ShowBanner(delegate (float height) { });
        DalmevanServiceLocator.Ads.ShowCrossPromo();

        _startHomeTime = Time.realtimeSinceStartup;
    }
    private void InitializeLevel()
    {
        int rank = RankManager.Instance.CachedRank;

        // The bar takes its look from entry rank-1 and its target from entry rank; for rank 3 that
        // means entry 2's colour and icon against entry 3's xpRequired.
        references.level.SetRank(rank, RankManager.Instance.CachedXp,
                                 RankManager.Instance.GetRankParameters(rank - 1),
                                 RankManager.Instance.GetRankParameters(rank));

        if (RankManager.Instance.XpReward > 0)
        {
            // The label reads XpReward before CashInXpReward is called.
            references.level.SetReward(RankManager.Instance.XpReward);

            RankManager.Instance.CashInXpReward();

            // rank was captured before the cash-in, so a different CachedRank means a rank-up and
            // LevelUpRank receives the new rank's entries.
            if (rank != RankManager.Instance.CachedRank)
            {
                rank = RankManager.Instance.CachedRank;

                references.level.LevelUpRank(rank, RankManager.Instance.CachedXp,
                                             RankManager.Instance.GetRankParameters(rank - 1),
                                             RankManager.Instance.GetRankParameters(rank));
            }
            else
            {
                references.level.UpdateRank(RankManager.Instance.CachedXp, 
                                            RankManager.Instance.GetRankParameters(rank));
            }

            // The rater is shown only when a reward was pending.
            DalmevanServiceLocator.Ads.ShowRater();
        }
    }
    private void InitializePseudo()
    {
        // Swaps between the "Player" default and the Chinese default according to the language.
        // Only those exact defaults are replaced, so a custom pseudo is kept, and the data is
        // saved only when the name changes.
        if (LocalizationManager.GetLanguage() == "Chinese")
        {
            if (PlayerData.Instance.Pseudo == "Player")
            {
                PlayerData.Instance.Pseudo = "高手留个名吧";
                PlayerData.Instance.SaveData();
            }
        }
        else
        {
            if (PlayerData.Instance.Pseudo == "高手留个名吧")
            {
                PlayerData.Instance.Pseudo = "Player";
                PlayerData.Instance.SaveData();
            }
        }

        references.pseudo.SetPseudo(PlayerData.Instance.Pseudo);
        // The pseudo's colour follows the current skin's main colour; OnChangeSkin reapplies it.
        references.pseudo.SetColor(SkinManager.Instance.GetSkinWithIndex(App.Instance.currentSkinIndex).mainColor);
    }
    private void InitializePlay()
    {
        references.play.SetGameMode(GameModeManager.Instance.CurrentMode);
        references.play.UpdateBestScore();

        if (DalmevanServiceLocator.Ads.IsPremium())
        {
            references.play.CenterPlayButton();
        }

        references.play.CenterPlayButton();
    }
    private void InitializeHole()
    {
        references.hole.SetSkin(SkinManager.Instance.GetSkinWithIndex(App.Instance.currentSkinIndex));
        references.hole.PlaySkinFX();
    }

    public void OnChangeGameMode()
    {
        references.play.SetGameMode(GameModeManager.Instance.CurrentMode);
        references.play.UpdateBestScore();

        // Persists the chosen mode's id.
        PlayerData.Instance.LastMode = GameModeManager.Instance.CurrentMode.id;
        PlayerData.Instance.SaveData();
    }
    public void OnChangeSkin()
    {
        references.hole.SetSkin(SkinManager.Instance.GetSkinWithIndex(App.Instance.currentSkinIndex));
        references.pseudo.SetColor(SkinManager.Instance.GetSkinWithIndex(App.Instance.currentSkinIndex).mainColor);

        PlayerData.Instance.Skin = App.Instance.currentSkinIndex;
        PlayerData.Instance.SaveData();
    }

    public void Play()
    {
        // Taps within 2 s of Start are dropped.
        if(Time.realtimeSinceStartup - _startHomeTime < 2f)
        {
            return;
        }

        // The flag is the only difference between Play and PlayBigger.
        App.Instance.enableBigStart = false;

        LaunchGame();
    }
    public void PlayBigger()
    {
        if (Time.realtimeSinceStartup - _startHomeTime < 2f)
        {
            return;
        }

        App.Instance.enableBigStart = true;

        LaunchGame();
    }

    private void LaunchGame()
    {
        // Players with fewer than 5 Xp always get the default map; for example, Xp 4 gives the
        // default map and Xp 5 a random one.
        if(PlayerData.Instance.Xp < 5)
        {
            MapManager.Instance.CurrentMap = MapManager.Instance.references.defaultMap;
        }
        else
        {
            MapManager.Instance.CurrentMap = MapManager.Instance.GetRandomMap();
        }
        
        // Achievement data for the coming game is cleared before every launch.
        AchievementManager.Instance.ResetTemporaryData();

        PlayerData.Instance.LastMap = MapManager.Instance.CurrentMap.id;
        // The map id is saved before the scene load.
        PlayerData.Instance.SaveData();

        DalmevanServiceLocator.Ads.HideCrossPromo();

        string gameScene = GameModeManager.Instance.CurrentMode.gameScene;

        SceneManager.LoadScene(gameScene);
    }

    public void DisplayHomeUI(bool state)
    {
        references.hole.DisplayWithAnimation(state);
        references.settings.DisplayWithAnimation(state);
        references.level.DisplayWithAnimation(state);
        references.skins.DisplayWithAnimation(state);
        references.modes.DisplayWithAnimation(state);

        // Pseudo and play are switched directly with SetActive, while the other panels slide.
        references.pseudo.gameObject.SetActive(state);
        references.play.gameObject.SetActive(state);

        if (state)
        {
            DalmevanServiceLocator.Ads.ShowCrossPromo();
            // The hole's skin effect runs only while the home UI is shown.
            references.hole.PlaySkinFX();
        }
        else
        {
            DalmevanServiceLocator.Ads.HideCrossPromo();
            references.hole.StopSkinFX();
        }
    }

    /// <summary>
    /// Adds and cashes in xp (50 by default), then animates the same way InitializeLevel does, but
    /// without setting the reward label text or showing the rater.
    /// </summary>
    public void TEST_AddXp(int xp = 50)
    {
        int rank = RankManager.Instance.CachedRank;

        RankManager.Instance.AddXpReward(xp);

        RankManager.Instance.CashInXpReward();

        if (rank != RankManager.Instance.CachedRank)
        {
            rank = RankManager.Instance.CachedRank;

            references.level.LevelUpRank(rank, RankManager.Instance.CachedXp,
                                         RankManager.Instance.GetRankParameters(rank - 1),
                                         RankManager.Instance.GetRankParameters(rank));
        }
        else
        {
            references.level.UpdateRank(RankManager.Instance.CachedXp,
                                        RankManager.Instance.GetRankParameters(rank));
        }
    }
}
