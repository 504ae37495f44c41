/*
 * Drives the in-match interface for a Unity game. Start hides every panel, then other code calls
 * InitGame (loading screen set up per game mode), PlayCountdown, StartGame (in-game HUD), and one
 * of EndGame, BattleRoyalEndGame or EndGameSpeedRun, each of which switches to its own results
 * panel after a 1.5 s delay. During play, floating point, level-up and kill-streak texts are taken
 * from one shared object pool and animated with DOTween. The live leaderboard is rebuilt from
 * BaseGameManager.Instance.CurrentHoles sorted by points. The kill-streak state is shared between
 * AddKill, which extends it, and Update, which expires it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;

public class UIManager : MonoBehaviour
{

    /// <summary>
    /// Groups the scene references assigned in the inspector. Methods use these fields directly
    /// with no checks, so each one a method touches must be assigned before that method runs.
    /// </summary>
    [System.Serializable]
    public class EditorReferences
    {
        [Header("Loading")]
        public GameObject loadingObject;
        public Image loadingBackground;
        public Image loadingImage;
        public Text loadingText;
        public Text tipsText;
        public Text gameplayText;
        public Text durationText;

        [Header("Countdown")]
        public GameObject tutorialObject;
        public GameObject countdownObject;

        [Header("Game")]
        public GameObject gameObject;
        public Text timeText;
        /// <summary>
        /// Used only as a template: AddArrowhead clones it under the same parent.
        /// </summary>
        public UIIndicator arrowHeadPrefab;
        public UIRemainingTime remainingTime;
        public GameObject respawnObject;
        public Text eatenNameText;
        public Text killText;
        /// <summary>
        /// Shared by AddPoints, LevelUp and AddKill. A pooled Text can still carry tweens from a
        /// previous use, which is why each caller kills them first.
        /// </summary>
        public ObjectPool pointsTextPool;
        public GameObject timer;
        public GameObject kill;
        public GameObject homeButton;
        public UISettings homeQuitPanel;
        
        [Header("GameOver")]
        public GameObject gameOverObject;
      

        /// <summary>
        /// One entry per final rank slot. EndGame hides the slots that have no hole.
        /// </summary>
        public UIFinalRankingElement[] finalRankElements;
        public GameObject classicGameOverButton;
        public GameObject endGameRVGameOverButton;
        public CanvasGroup endGameRVGameOverCanvasGroup;
        public Text endGameRVRewardedText;

        [Header("AlternateGameOver")]
        public GameObject alternateGameOverObject;
        public Text alternateGameOverRankText;
        public Text alternateGameOverScoreText;
        public Text alternateGameOverKillsText;
        public Text alternateGameOverTotalText;
        public Text alternateGameOverPlayerRankText;
        public Text alternateGameOverPlayerScoreText;
        public Text alternateGameOverPlayerKillsText;

        [Header("Leaderboard")]
        public UIRealTimeRankingElement[] rankingElements;
        public UIRealTimeRankingElement localPlayerRanking;

        [Header("GameOver BattleRoyal")]
        public GameObject gameOverBRObject;
        public Text textBRTitle;
        public Text textPosition;
        public Text textReward;
        public Text textEatenName;
        public Text textEatenTitle;
        public Text textChrono;
        public GameObject players;
        public Text textPlayers;
        public RectTransform positionRectTransform;
        public RectTransform rewardRectTransform;
        public RectTransform scoreRectTransform;
        public RectTransform chronoRectTransform;

        public Text textBRScore;

        [Header("Speed Run")]
        public GameObject gameOverSpeedRun;
        public GameObject progress;
        public Image progressBar;
        public Text textProgress;
        public Text bestTextProgress;
        public Text textScore;
        public Text speedRunRewardText;
        public Image progressBarGameOver;
        /// <summary>
        /// Reward markers indexed 0 to 7 by SetSelectedRewardSpeedRun, one per progress threshold
        /// in ShowEndGameSpeedRun.
        /// </summary>
        public Transform[] toScaleObject;
    }

    public EditorReferences references = new EditorReferences();

    /// <summary>
    /// Pooled Text showing the current kill streak. It is null when no streak is running, and the
    /// next kill then takes a fresh pooled text.
    /// </summary>
    private Text currentKillText;
    /// <summary>
    /// Time.time at which the streak display expires. AddKill sets it to now plus 5 s, and Update
    /// compares against it.
    /// </summary>
    private float currentKillTimer;
    /// <summary>
    /// Kills in the current streak, kept between 1 and 7 by AddKill and reset by Update.
    /// </summary>
    private int cumulatedKill;
    /// <summary>
    /// Amount added to PlayerData.Xp when the rewarded video succeeds. EndGame resets it to 0.
    /// </summary>
    private int _rewardedPoint;

    /// <summary>
    /// Assigned in Start, not Awake, so anything reading it before this component's Start runs gets
    /// null.
    /// </summary>
    public static UIManager Instance = null;

    void Start()
    {
        Instance = this;

        // Hides all phase panels so InitGame and the later calls can switch them on one at a time.
        references.loadingObject.SetActive(false);
        references.gameObject.SetActive(false);
        references.countdownObject.SetActive(false);
        references.gameOverObject.SetActive(false);
        references.gameOverBRObject.SetActive(false);
        references.gameOverSpeedRun.SetActive(false);
    }

    /// <summary>
    /// Shows the loading screen and toggles HUD widgets for the mode. Battle royale shows player
    /// count and kills and hides the timer and progress bar. Speed run shows the timer and progress
    /// bar and hides kills, player count and the live ranking. Any other mode shows timer and
    /// kills, and logs Solo when IsModeTimer is set, Multi otherwise.
    /// </summary>
    public void InitGame()
    {
        references.loadingObject.SetActive(true);

        DalmevanServiceLocator.Analytics.GameStart();
        if (GameModeManager.Instance.IsModeBattleRoyale)
        {
            references.players.SetActive(true);
            references.timer.SetActive(false);
            references.kill.SetActive(true);
            references.progress.SetActive(false);
            AnalyticsManager.LogCustomEvent("GameStart:BattleRoyal", 1);

            // The font size is set only in the battle royale and speed run branches; the last
            // branch leaves durationText at whatever size it already has.
            references.durationText.fontSize = 62;
            references.durationText.text = LocalizationManager.GetTranslation("TXT_LOADING_BR_TITLE");
            references.gameplayText.text = LocalizationManager.GetTranslation("TXT_LOADING_BR_DESC");

        }
        else if (GameModeManager.Instance.IsModeSpeedRun)
        {
            references.players.SetActive(false);
            references.kill.SetActive(false);
            references.timer.SetActive(true);
            references.progress.SetActive(true);
            foreach (var elem in references.rankingElements)
            {
                elem.SetDisplay(false);
            }

            references.localPlayerRanking.SetDisplay(false);

            AnalyticsManager.LogCustomEvent("GameStart:SpeedRun", 1);
            references.durationText.fontSize = 62;
            references.durationText.text = LocalizationManager.GetTranslation("TXT_LOADING_SPEED_TITLE");
            // The localized description takes the game duration string as its format argument.
            references.gameplayText.text = string.Format(LocalizationManager.GetTranslation("TXT_LOADING_SPEED_DESC"), NetworkGameManager.GetGameDurationAsString());
        }
        else
        {
            references.players.SetActive(false);
            references.timer.SetActive(true);
            references.kill.SetActive(true);
            references.progress.SetActive(false);
            if (GameModeManager.Instance.IsModeTimer)
            {
                AnalyticsManager.LogCustomEvent("GameStart:Solo", 1);
            }
            else
            {
                AnalyticsManager.LogCustomEvent("GameStart:Multi", 1);
            }
            references.durationText.text = NetworkGameManager.GetGameDurationAsString();
            references.gameplayText.text = LocalizationManager.GetTranslation("TXT_LOADING_TIMER_DESC");
        }
    }

    public void SetTips(string tips)
    {
        // The argument is a localization key, not display text.
        references.tipsText.text = LocalizationManager.GetTranslation(tips);
    }

    public void PlayCountdown()
    {
        references.loadingObject.SetActive(false);
        references.countdownObject.SetActive(true);
        references.tutorialObject.SetActive(true);
    }

    public void StartGame()
    {
        references.countdownObject.SetActive(false);
        references.loadingObject.SetActive(false);
        references.gameObject.SetActive(true);
        // Entering play also hides the home button through InitHomeButton.
        InitHomeButton();
    }

    public void EndGame(int rewardedPoints)
    {
        // Sorts a copy, so CurrentHoles keeps its own order.
        var holes = new List<Hole>();
        holes.AddRange(BaseGameManager.Instance.CurrentHoles);
        // The comparison is h2 minus h1, giving descending points.
        holes.Sort((h1, h2) => h2.Points - h1.Points);

        // Fills as many slots as both the element array and the hole list allow. For example, with
        // 5 slots and 3 holes, slots 0 to 2 are filled here and slots 3 and 4 are hidden by the
        // next loop.
        for (int i = 0; i < references.finalRankElements.Length && i < holes.Count; i++)
        {
            var h = holes[i];
            references.finalRankElements[i].SetDisplay(true);
            references.finalRankElements[i].Set(h.Points, h.Pseudo, h.CurrentSkinParameters.mainColor);
            references.finalRankElements[i].SetLocalPlayer(h.IsLocalPlayer);            
        }

        for (int i = holes.Count; i < references.finalRankElements.Length; i++)
        {
            references.finalRankElements[i].SetDisplay(false);
        }


        // Analytics use CurrentHole, the local player's hole, not the winner.
        DalmevanServiceLocator.Analytics.LogSkinUsed(BaseGameManager.Instance.CurrentHole.CurrentSkinParameters.skinIndex);
        DalmevanServiceLocator.Analytics.GameEnd(BaseGameManager.Instance.CurrentHole.Points);

        if (GameModeManager.Instance.IsModeTimer)
        {
            AnalyticsManager.LogCustomEvent("GameEnd:Solo", 1);

        }
        else
        {
            // Non-timer modes log the number of holes in the match instead of a fixed event.
            AnalyticsManager.LogGameEndMulti(BaseGameManager.Instance.CurrentHoles.Count);
        }

        references.remainingTime.TimeOut();

        if (PlayerData.Instance.Vibrations)
        {
            Handheld.Vibrate();
        }

        // Invoke finds the method by name, so renaming ShowEndGame breaks this delayed call. The
        // delay lets the time-out animation on remainingTime play before the panel switch.
        Invoke("ShowEndGame", 1.5f);

        // The classic game-over path shows the plain continue button and keeps the rewarded-video
        // button hidden.
        references.classicGameOverButton.SetActive(true);
        references.endGameRVGameOverButton.SetActive(false);

        _rewardedPoint = 0;
    }

    /// <summary>
    /// This button and the quit button both do the same thing: they return to the home scene.
    /// </summary>
    public void CALLBACK_BUTTON_EndGameContinue()
    {
        BaseGameManager.Instance.LoadHome();
    }

    public void CALLBACK_BUTTON_EndGameQuit()
    {
        BaseGameManager.Instance.LoadHome();
    }

    public void ShowEndGame()
    {
        references.gameOverObject.SetActive(true);
        references.gameObject.SetActive(false);
    }

    public void SetLoadingImage(Sprite sprite)
    {
        references.loadingBackground.sprite = sprite;
    }

    /// <summary>
    /// percent is a 0 to 1 fraction. For example, 0.456 sets the fill to 0.456, and the text shows
    /// 46%, because {1:0} rounds 45.6.
    /// </summary>
    public void UpdateLoading(float percent)
    {
        references.loadingImage.fillAmount = percent;
        references.loadingText.text = string.Format("{0}... {1:0}%", LocalizationManager.GetTranslation("TXT_LOADING"), percent * 100);
    }

    public void AddPoints(int pts)
    {
        // When in-game messages are disabled, no pooled text is taken at all.
        if (HoleLobbyManager.Instance.DisableInGameMessage)
            return;
        var t = references.pointsTextPool.GetNext().GetComponent<Text>();
        // Kills leftover tweens so an earlier fade's OnComplete cannot deactivate this text in the
        // middle of the new animation.
        t.rectTransform.DOKill();
        t.DOKill();

        t.fontSize = 20;
        t.text = string.Format("+{0}", pts);
        t.rectTransform.anchoredPosition = new Vector3(0, 20);
        t.color = Color.white;

        // The text rises from y 20 to y 70 over 1 s. It fades during the last 0.5 s and is then
        // deactivated, which returns it to the pool.
        t.DOFade(0, 0.5f).SetDelay(0.5f).OnComplete(() => t.gameObject.SetActive(false));
        t.rectTransform.DOAnchorPosY(70, 1).SetEase(Ease.Linear);
    }

    void Update()
    {
        // Acts once a streak text exists and its expiry time has passed.
        if (currentKillText && Time.time - currentKillTimer > 0)
        {
            cumulatedKill = 0;
            // A local copy is captured by the callback because the field is cleared right away, so
            // a new kill during the fade starts a new streak text.
            var oldKillText = currentKillText;
            currentKillText = null;
            oldKillText.DOFade(0, 0.5f).OnComplete(() =>
            {
                // Unity's overloaded truth test skips the deactivation if the object was destroyed
                // before the fade finished.
                if (oldKillText && oldKillText.gameObject)
                {
                    oldKillText.gameObject.SetActive(false);
                }
            });
        }
    }

    /// <summary>
    /// Shows the size-up message, or the max-size one when sizeMax is true, in colour c. It rises
    /// to y 90 with an overshoot ease, stays visible for 1 s, then fades over 0.3 s and is
    /// deactivated.
    /// </summary>
    public void LevelUp(Color c, bool sizeMax)
    {
        if (HoleLobbyManager.Instance.DisableInGameMessage)
            return;
        var t = references.pointsTextPool.GetNext().GetComponent<Text>();
        t.rectTransform.DOKill();
        t.DOKill();

        t.fontSize = 30;
        if (sizeMax)
        {
            t.text = LocalizationManager.GetTranslation("TXT_GAME_SIZE_MAX");
        }
        else
        {
            t.text = LocalizationManager.GetTranslation("TXT_GAME_SIZE_UP");
        }
        t.rectTransform.anchoredPosition = new Vector3(0, 20);
        t.color = c;

        t.DOFade(0, 0.3f).SetDelay(1f).OnComplete(() => t.gameObject.SetActive(false));
        t.rectTransform.DOAnchorPosY(90, 1).SetEase(Ease.OutBack);
    }

    public void AddKill(Color c, int pts)
    {
        if (HoleLobbyManager.Instance.DisableInGameMessage)
            return;

        // Every kill also shows the plain points popup, on a separate pooled text.
        AddPoints(pts);


        // A new streak takes a fresh pooled text and starts the count from zero.
        if (currentKillText == null)
        {
            currentKillText = references.pointsTextPool.GetNext().GetComponent<Text>();
            currentKillText.fontSize = 20;
            currentKillText.rectTransform.anchoredPosition = new Vector3(0, 20);

            cumulatedKill = 0;
        }
        // The count is kept between 1 and 7. Kills beyond the seventh keep showing the serial-kill
        // label.
        cumulatedKill = Mathf.Clamp(cumulatedKill + 1, 1, 7);
        var t = currentKillText;
        // Each kill pushes expiry 5 s past now, so kills less than 5 s apart extend the same
        // streak.
        currentKillTimer = Time.time + 5f;

        t.rectTransform.DOKill();
        t.DOKill();
        string txt = string.Empty;
        // Counts 1 to 6 map to keys TXT_GAME_KILL_0 to TXT_GAME_KILL_5. For example, a third kill
        // within the window uses TXT_GAME_KILL_2. A count of 7 uses the serial-kill key.
        if (cumulatedKill <= 6)
        {
            txt = string.Format("{0} +{1}", LocalizationManager.GetTranslation(string.Format("TXT_GAME_KILL_{0}", cumulatedKill - 1)), pts);
        }
        else
        {
            txt = string.Format("{0} +{1}", LocalizationManager.GetTranslation("TXT_GAME_SERIAL_KILL"), pts);
            // The achievement is recorded only in timer mode with achievements enabled.
            if (HoleLobbyManager.Instance.EnableAchievements && GameModeManager.Instance.IsModeTimer)
                AchievementManager.Instance.SetTemporaryData(AchievementKeys.SerialKiller, 1);
        }
        t.text = txt;
        t.color = c;

        // Pops from 0.9 to 1.2 scale while rising to y 110. Unlike AddPoints, the fade has no
        // OnComplete, so the text stays active until Update expires the streak.
        t.rectTransform.localScale = Vector3.one * 0.9f;
        t.rectTransform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.OutBack);
        t.rectTransform.DOAnchorPosY(110, 0.5f).SetEase(Ease.OutBack);
        t.DOFade(0, 0.5f).SetDelay(1);
    }

    public void UpdatePoints()
    {
        // Speed run hides the live ranking in InitGame, so nothing is rebuilt here.
        if (GameModeManager.Instance.IsModeSpeedRun)
            return;

        List<Hole> holes = new List<Hole>();
        holes.AddRange(BaseGameManager.Instance.CurrentHoles);
        if (holes.Count == 0)
            return;

        holes.Sort((h1, h2) => h2.Points - h1.Points);
        float maxScore = holes[0].Points;

        // A top score below 1 means no hole has scored yet. maxScore becomes 1 so the divisions
        // below stay finite, the local player is moved to first place, and no crown is shown.
        if (maxScore < 1.0f)
        {
            maxScore = 1.0f;
            // Iterates over an array snapshot because the list is modified inside the loop.
            foreach (var h in holes.ToArray())
            {
                if (h.IsLocalPlayer)
                {
                    holes.Remove(h);
                    holes.Insert(0, h);
                    break;
                }
            }
            for (int i = 0; i < holes.Count; i++)
            {
                holes[i].ShowCrown(false);
            }
        }
        else
        {
            for (int i = 0; i < holes.Count; i++)
            {
                // Once someone has scored, only the leader gets a crown.
                holes[i].ShowCrown(i == 0);
            }
        }

        bool isLocalIn = false;
        for (int i = 0; i < references.rankingElements.Length && i < holes.Count; i++)
        {
            var h = holes[i];
            references.rankingElements[i].SetDisplay(true);
            if (GameModeManager.Instance.IsModeBattleRoyale)
            {
                // Bar fill is points over the leader's points, minus 0.1 per rank, so bars step
                // down even when scores tie. For example, a leader at 200 and a second at 150 give
                // fills of 1.0 and 0.65.
                references.rankingElements[i].SetBattleRoyal(i + 1, h.Size, h.Pseudo, h.CurrentSkinParameters.shadowColor, h.Points / maxScore - 0.1f * i, h.Points);
            }
            else
            {
                references.rankingElements[i].Set(i + 1, h.Points, h.Pseudo, h.CurrentSkinParameters.shadowColor, h.Points / maxScore - 0.1f * i);
            }

            if (h.IsLocalPlayer)
            {
                isLocalIn = true;
                // The local player's bar uses its own skin colours; bots get their bot ranking
                // colour on a translucent black of alpha 150/255.
                references.rankingElements[i].SetBarColor(h.CurrentSkinParameters.rankingColor, h.CurrentSkinParameters.mainColor);
            }
            else
            {
                references.rankingElements[i].SetBarColor(h.CurrentSkinParameters.botRankingColor, new Color(0, 0, 0, 150f / 255.0f));
            }
        }

        // Slots beyond the number of holes are hidden.
        for (int i = holes.Count; i < references.rankingElements.Length; i++)
        {
            references.rankingElements[i].SetDisplay(false);
        }

        // When the local player falls outside the visible slots, the extra element shows their
        // true rank, i + 1. For example, with 5 slots a player in 8th place shows rank 8. The bar
        // offset uses the slot count instead of the rank.
        if (!isLocalIn)
        {
            for (int i = 0; i < holes.Count; i++)
            {
                var h = holes[i];
                if (h.IsLocalPlayer)
                {
                    references.localPlayerRanking.SetDisplay(true);
                    if (GameModeManager.Instance.IsModeBattleRoyale)
                    {
                        references.localPlayerRanking.SetBattleRoyal(i + 1, h.Size, h.Pseudo, h.CurrentSkinParameters.shadowColor, h.Points / maxScore - 0.1f * references.rankingElements.Length, h.Points);
                    }
                    else
                    {
                        references.localPlayerRanking.Set(i + 1, h.Points, h.Pseudo, h.CurrentSkinParameters.shadowColor, h.Points / maxScore - 0.1f * references.rankingElements.Length);
                    }
                    references.localPlayerRanking.SetBarColor(h.CurrentSkinParameters.rankingColor, h.CurrentSkinParameters.mainColor);
                    break;
                }
            }
        }
        else
        {
            references.localPlayerRanking.SetDisplay(false);
        }
    }

    // Text Timer in Game
    public void SetRemainingTime(int sec)
    {
        // Only the minutes and seconds components are shown, so hours are dropped. For example,
        // 3725 s displays as 02:05.
        var t = new System.TimeSpan(0, 0, sec);
        references.timeText.text = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
    }

    public void SetRemainingHoles(int nbPlayers)
    {
        // The player count is inserted into the localized format string.
        references.textPlayers.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_PLAYERS"), nbPlayers);
    }

    public UIIndicator AddArrowhead()
    {
        // The clone shares the prefab's parent and is activated here; the caller keeps the
        // returned instance.
        var result = Instantiate(references.arrowHeadPrefab, references.arrowHeadPrefab.transform.parent);
        result.gameObject.SetActive(true);
        return result;
    }

    public void ShowRemainingTime(int sec)
    {
        references.remainingTime.ShowRemainingTime(sec);
    }

    public void ToggleRespawnUI(bool s)
    {
        references.respawnObject.SetActive(s);
    }

    public void SetEatenBy(string n, Color c)
    {
        // The name is wrapped in a rich-text colour tag built from c's RGB hex, with alpha not
        // included, before it is inserted into the localized sentence.
        references.eatenNameText.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_EATEN_BY"), string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(c), n));
    }

    public void SetKills(int k)
    {
        references.killText.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_KILLS"), k);
    }

    // Button +Size
    public void CALLBACK_BUTTON_IncreaseSize()
    {
        // Acts only when a current hole exists, and forwards the request to it.
        var h = BaseGameManager.Instance.CurrentHole;
        if (h)
            h.CallCmdIncreaseSize();
    }

    // Button +Acceleration
    public void CALLBACK_BUTTON_IncreaseSpeed()
    {
        var h = BaseGameManager.Instance.CurrentHole;
        if (h)
            h.CallCmdIncreaseSpeed();
    }


    // End Game Battle Royale
    public void BattleRoyalEndGame(string n, Color c, int points, int position, bool draw, int score, int time)
    {
        // A first place plays the victory animation on the timer widget; any other position plays
        // the eaten one.
        if (position == 1)
        {
            references.remainingTime.Victory();
        }
        else
        {
            references.remainingTime.Eaten();
        }
        if (PlayerData.Instance.Vibrations)
        {
            Handheld.Vibrate();
        }
        DalmevanServiceLocator.Analytics.LogSkinUsed(BaseGameManager.Instance.CurrentHole.CurrentSkinParameters.skinIndex);
        DalmevanServiceLocator.Analytics.GameEnd(BaseGameManager.Instance.CurrentHole.Points);
        AnalyticsManager.LogCustomEvent("GameEnd:BattleRoyal", 1);

        // A DOTween sequence gives the same 1.5 s delay as EndGame's Invoke before the results
        // panel opens.
        DOTween.Sequence()
            .AppendInterval(1.5f)
            .AppendCallback(() =>
            {
                ShowEndGameBattleRoyale(n, c, points, position, draw, score, time);
            });
    }

    void ShowEndGameBattleRoyale(string n, Color c, int points, int position, bool draw, int score, int time)
    {
        // Hides the timer widget and the HUD, then opens the battle royale results panel.
        references.remainingTime.gameObject.SetActive(false);
        references.gameOverBRObject.SetActive(true);
        references.gameObject.SetActive(false);

        if (position == 1)
        {
            references.textBRTitle.text = LocalizationManager.GetTranslation("TXT_GAME_OVER_VICTORY");
        }
        else
        {
            references.textBRTitle.text = LocalizationManager.GetTranslation("TXT_GAME_OVER_EATEN");
        }
        // With no eater name, for example after a victory, both the name and title lines are
        // hidden instead of being filled.
        if (!string.IsNullOrEmpty(n))
        {
            references.textEatenTitle.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_EATEN_BY"), string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(c), n));
        }
        else
        {
            references.textEatenName.gameObject.SetActive(false);
            references.textEatenTitle.gameObject.SetActive(false);
        }
        references.textReward.text = points.ToString();

        Color endGamePositionColor = Color.white;
        int endGameFontSizePosition = 35;
        // The key index is position minus 1. For example, position 2 uses TXT_GAME_POSITION_1.
        string endGamePositionKey = string.Format("TXT_GAME_POSITION_{0}", position - 1);

        // The top three places get their own colour and a larger font: 50, 45 and 40. Every other
        // place uses 35.
        if (position == 1)
        {
            endGamePositionColor = ColorUtils.HexToColor(0xFCE864);
            endGameFontSizePosition = 50;
        }
        else if (position == 2)
        {
            endGamePositionColor = ColorUtils.HexToColor(0xE1EDE6);
            endGameFontSizePosition = 45;
        }
        else if (position == 3)
        {
            endGamePositionColor = ColorUtils.HexToColor(0xEEA66A);
            endGameFontSizePosition = 40;
        }
        else
        {
            endGamePositionColor = ColorUtils.HexToColor(0xCBCBCB);
            endGameFontSizePosition = 35;
        }

        references.textPosition.text = LocalizationManager.GetTranslation(endGamePositionKey);
        references.textPosition.color = endGamePositionColor;
        references.textPosition.fontSize = endGameFontSizePosition;

        // Position and reward rows slide in from x 400 to 0, with the reward starting 0.1 s after
        // the position.
        references.positionRectTransform.anchoredPosition = new Vector2(400, 0);
        references.positionRectTransform.DOAnchorPosX(0, .3f).SetEase(Ease.OutBack).SetDelay(.2f);

        references.rewardRectTransform.anchoredPosition = new Vector2(400, 0);
        references.rewardRectTransform.DOAnchorPosX(0, .3f).SetEase(Ease.OutBack).SetDelay(.3f);

        // Score and chrono rows are always hidden on this panel.
        references.scoreRectTransform.gameObject.SetActive(false);
        references.chronoRectTransform.gameObject.SetActive(false);

    }


    public void SetSpeedRunProgress(float ratio)
    {
        references.progressBar.fillAmount = ratio;
        // ratio is 0 to 1 and is truncated, not rounded, to two decimals. For example, 0.12349
        // shows as 12.34%.
        references.textProgress.text = string.Format("{0:0.00}%", Mathf.Floor(ratio * 10000.0f) / 100.0f);
    }

    public void InitializeSpeedRunUI()
    {
        references.progressBar.color = BaseGameManager.Instance.CurrentHole.CurrentSkinParameters.mainColor;
        // The best score is looked up by the current mode's id and printed with two decimals
        // before the percent sign.
        references.bestTextProgress.text = string.Format("{0}: {1:0.00}%", LocalizationManager.GetTranslation("TXT_GAME_BEST"), PlayerData.Instance.GetBestScore(GameModeManager.Instance.CurrentMode.id));
    }

    public void EndGameSpeedRun(float ratio, int points)
    {
        references.remainingTime.TimeOut();

        if (PlayerData.Instance.Vibrations)
        {
            Handheld.Vibrate();
        }

        DalmevanServiceLocator.Analytics.GameEnd(points);
        DalmevanServiceLocator.Analytics.LogSkinUsed(BaseGameManager.Instance.CurrentHole.CurrentSkinParameters.skinIndex);
        AnalyticsManager.LogCustomEvent("GameEnd:SpeedRun", 1);

        // Resets the score counter before the delayed panel starts counting up from zero.
        references.textScore.text = "0.00%";
        DOTween.Sequence()
            .AppendInterval(1.5f)
            .AppendCallback(() =>
            {
                ShowEndGameSpeedRun(ratio, points);
            });
    }

    void ShowEndGameSpeedRun(float ratio, int points)
    {
        references.remainingTime.gameObject.SetActive(false);
        references.gameOverSpeedRun.SetActive(true);

        // The fill starts empty so the tween below animates it up to ratio.
        references.progressBarGameOver.fillAmount = 0.0f;

        references.speedRunRewardText.text = "" + points;

        references.progressBarGameOver.color = BaseGameManager.Instance.CurrentHole.CurrentSkinParameters.mainColor;
        references.textScore.color = BaseGameManager.Instance.CurrentHole.CurrentSkinParameters.mainColor;

        // Animation Score
        float valeur = 0;
        DOTween.To(() => {
            return valeur;
        }, x =>
        {
            // Thresholds 0, 0.2, 0.5, 0.7, 0.8, 0.9, 0.95 and 0.99 highlight markers 0 to 7.
            // Because this is an else-if chain, at most one fires per frame: a step from 0.45 to
            // 0.75 fires only marker 2.
            if (valeur <= 0.0f && x > 0.0f)
            {
                SetSelectedRewardSpeedRun(0);
            }
            else if (valeur <= 0.2f && x > 0.2f)
            {
                SetSelectedRewardSpeedRun(1);
            }
            else if (valeur <= 0.5f && x > 0.5f)
            {
                SetSelectedRewardSpeedRun(2);
            }
            else if (valeur <= 0.7f && x > 0.7f)
            {
                SetSelectedRewardSpeedRun(3);
            }
            else if (valeur <= 0.8f && x > 0.8f)
            {
                SetSelectedRewardSpeedRun(4);
            }
            else if (valeur <= 0.9f && x > 0.9f)
            {
                SetSelectedRewardSpeedRun(5);
            }
            else if (valeur <= 0.95f && x > 0.95f)
            {
                SetSelectedRewardSpeedRun(6);
            }
            else if (valeur <= 0.99f && x > 0.99f)
            {
                SetSelectedRewardSpeedRun(7);
            }
            // Updated after the checks so the next frame compares against this frame's value.
            valeur = x;
        }, ratio, 1f).SetEase(Ease.Linear).OnUpdate(() =>
        {
            // Checks that the score text still exists, since the tween can outlive the panel.
            if (references.textScore)
            {
                references.textScore.text = string.Format("{0:0.00}%", Mathf.Floor(valeur * 10000.0f) / 100.0f);
            }
        }).SetDelay(.3f);

        // The bar fill uses the same duration, delay and ease as the counter, so both reach ratio
        // together.
        references.progressBarGameOver.DOFillAmount(ratio, 1f).SetEase(Ease.Linear).SetDelay(.3f);
    }

    public void SetSelectedRewardSpeedRun(int index)
    {
        // index must be within toScaleObject.
        Transform tr = references.toScaleObject[index].transform;
        Text text = tr.gameObject.GetComponentInChildren<Text>();
        // GetComponentsInChildren also returns an Image on the marker itself, so it is tinted too.
        Image[] childImages = tr.gameObject.GetComponentsInChildren<Image>();

        text.DOColor(BaseGameManager.Instance.CurrentHole.CurrentSkinParameters.mainColor, .3f);
        foreach (Image img in childImages)
        {
            img.DOColor(BaseGameManager.Instance.CurrentHole.CurrentSkinParameters.mainColor, .3f);
        }
        // Grows by 10 % per index step and then returns to normal size, using two yoyo loops. For
        // example, index 3 peaks at 1.4 scale.
        tr.DOScale(Vector3.one * (1f + (index + 1) * .1f), .2f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
    }

    public void CALLBACK_BUTTON_OnRefuseEndGameRV()
    {
        // Turning off interaction blocks a second press while the scene is loading.
        references.endGameRVGameOverCanvasGroup.interactable = false;
        AnalyticsManager.LogEndGameRV(false);

        BaseGameManager.Instance.LoadHome();
    }

    public void CALLBACK_BUTTON_OnTakeEndGameRV()
    {
        references.endGameRVGameOverCanvasGroup.interactable = false;
        AnalyticsManager.LogEndGameRV(true);
        // OnTakeEndGameRV runs when the rewarded video reports back.
        AdManager.Instance.ShowRV(OnTakeEndGameRV);
    }

    void OnTakeEndGameRV(bool state)
    {
        // XP is granted and saved only when the video reports success; the return home happens
        // either way.
        if (state)
        {
            PlayerData.Instance.Xp += _rewardedPoint;
            PlayerData.Instance.SaveData();
        }

        BaseGameManager.Instance.LoadHome();
    }

    public void InitHomeButton()
    {
        references.homeButton.SetActive(false);
    }

    public void CALLBACK_BUTTON_OnClickHome()
    {
        // Opens the quit-confirmation panel; leaving the match happens in
        // CALLBACK_BUTTON_OnQuitGame.
        references.homeQuitPanel.Show();
    }
    public void CALLBACK_BUTTON_OnQuitGame()
    {
        BaseGameManager.Instance.LoadHome();
    }
}
