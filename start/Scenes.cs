/*
 * Builds the shared game data and the Home scene, and registers every scene's builder by name so
 * that loading a scene runs it. Start must come first: CreateData makes the modes, map, layers,
 * hole prefab and skins that the builders read from static fields, then the scenes are registered,
 * Home is loaded and one frame runs. BuildHome builds the managers that persist across scenes,
 * then the Home panels, wiring buttons to callbacks by method name and renaming some objects so
 * console commands can find them. Under, Carousel and InApp are the small helpers both halves of
 * Scenes use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The game's scenes and data, as the engine's project would hold them: scene 0 is Home, then
    /// the modes' scenes and the maps' scenes by name.
    /// </summary>
    public static partial class Scenes
    {
        public static GameModeParameters[] Modes;
        public static MapParameters[] Maps;
        public static List<SkinParameters> Skins;

        /// <summary>Registers the scenes, loads Home and runs its first frame.</summary>
        public static void Start()
        {
            // Data first: the builders read Modes, Maps, Skins and HolePrefab when their scenes
            // load.
            CreateData();
            SceneManager.AddScene("Home", BuildHome);
            SceneManager.AddScene("Timer", BuildTimer);
            SceneManager.AddScene("BattleRoyale", BuildBattleRoyale);
            SceneManager.AddScene("SpeedRun", BuildSpeedRun);
            SceneManager.AddScene("City", BuildCity);
            // Subscribed before the load so that it catches Home's load.
            SceneManager.sceneLoaded += ApplyFeatures;
            SceneManager.LoadScene(0);
            EngineLoop.Frame();
        }

        /// <summary>The A/B tests' features are applied once the first scene is awake, before its Start.</summary>
        private static void ApplyFeatures(Scene scene, LoadSceneMode mode)
        {
            // Unsubscribes itself, so features are applied once, on Home's load only, and later
            // loads leave them alone.
            SceneManager.sceneLoaded -= ApplyFeatures;
            AbstractFeature.ApplyAll();
        }



        private static void CreateData()
        {
            // SpeedRun's score format {1:0.00}% shows 12.5 as "12.50%"; the other modes print the
            // second value as it is.
            Modes = new[]
            {
                Mode("Timer", "TIMER", new Color(1f, 0.8f, 0f), true, "{0}: {1}"),
                Mode("BattleRoyale", "BR", new Color(0.9f, 0.2f, 0.3f), false, "{0}: {1}"),
                Mode("SpeedRun", "SPEED", new Color(0.2f, 0.7f, 1f), true, "{0}: {1:0.00}%"),
            };

            MapParameters city = ScriptableObject.CreateInstance<MapParameters>();
            // Id, name and scene are all City, so the map's scene is the City builder registered
            // in Start.
            city.name = city.id = city.mapName = "City";
            city.gameScene = "City";
            city.loadingSprite = Stage.Sprite("City loading");
            Maps = new[] { city };

            // Layers and the hole prefab are made here, before the skins, as part of the shared
            // data.
            CreateGameData();
            Skins = new List<SkinParameters>();
            for (int i = 0; i < 22; i++)
            {
                SkinParameters skin = ScriptableObject.CreateInstance<SkinParameters>();
                skin.name = $"Skin {i}";
                skin.skinIndex = i;
                skin.storeID = IAPManager.SKIN_ID + i;
                skin.isDefaultSkin = i == 0;
                skin.skinIcon = Stage.Sprite(skin.name);
                // Hues are spread evenly over the 22 skins: i = 11 gives hue 0.5, which at
                // saturation 0.8 and value 1 is RGB (0.2, 1, 1); all five colour slots share it.
                Color color = Color.HSVToRGB(i / 22f, 0.8f, 1f);
                skin.mainColor = skin.shadowColor = skin.rankingColor = skin.botRankingColor = skin.skinColor = color;
                // Icon and prefab are both looked up by the skin's name, "Skin 0" to "Skin 21".
                skin.skinPrefab = Stage.Asset<HoleSkin>(skin.name);
                Skins.Add(skin);
            }
        }

        /// <summary>Skins 7 to 21 are won by achievements; the others are bought.</summary>
        private static void BuildAchievements()
        {
            AchievementManager manager = Stage.Add<AchievementManager>("AchievementManager");
            // Fifteen achievements, one for each skin index 7..21, so each of those skins has
            // exactly one; Score alone keeps a best score.
            manager.references.achievements = new[]
            {
                Achievement(AchievementKeys.EatAnything, 200, 7, "Swallow {0} objects in one game", true, false),
                Achievement(AchievementKeys.SkinUsed, 3, 8, "Play with {0} different skins", true, false),
                Achievement(AchievementKeys.FirstPlace, 1, 9, "Finish first", false, false),
                Achievement(AchievementKeys.Games, 5, 10, "Play {0} games", true, false),
                Achievement(AchievementKeys.DaysPlayed, 3, 11, "Play {0} days in a row", true, false),
                Achievement(AchievementKeys.Score, 300, 12, "Score {0} points in one game", false, true),
                Achievement(AchievementKeys.Rank, 5, 13, "Reach rank {0}", true, false),
                Achievement(AchievementKeys.EatPeople, 50, 14, "Swallow {0} people in one game", true, false),
                Achievement(AchievementKeys.EatCar, 20, 15, "Swallow {0} cars in one game", true, false),
                Achievement(AchievementKeys.EatBuilding, 10, 16, "Swallow {0} buildings in one game", true, false),
                Achievement(AchievementKeys.EatCop, 3, 17, "Swallow {0} cops in one game", true, false),
                Achievement(AchievementKeys.Kills, 5, 18, "Swallow {0} holes in one game", true, false),
                Achievement(AchievementKeys.SerialKiller, 1, 19, "Swallow 7 holes in one game", false, false),
                Achievement(AchievementKeys.MaxSize, 1, 20, "Reach the biggest size", false, false),
                Achievement(AchievementKeys.Zoo, 3, 21, "Capture {0} different animals", true, false),
            };
        }

        private static Achievement Achievement(AchievementKeys key, int objective, int skinIndex, string description, bool hasProgression, bool hasBestScore)
        {
            Achievement achievement = ScriptableObject.CreateInstance<Achievement>();
            achievement.name = key.ToString();
            achievement.key = key;
            achievement.objective = objective;
            achievement.skinIndex = skinIndex;
            achievement.description = description;
            // hasProgression is true for all but FirstPlace, Score, SerialKiller and MaxSize.
            achievement.hasProgression = hasProgression;
            achievement.hasBestScore = hasBestScore;
            return achievement;
        }

        private static GameModeParameters Mode(string id, string key, Color color, bool hasBestScore, string scoreFormat)
        {
            GameModeParameters mode = ScriptableObject.CreateInstance<GameModeParameters>();
            // The id doubles as object name, scene name registered in Start and icon sprite name,
            // so a new mode needs a matching scene.
            mode.name = mode.id = mode.gameScene = id;
            mode.color = color;
            mode.hasBestScore = hasBestScore;
            mode.scoreFormat = scoreFormat;
            mode.icon = Stage.Sprite(id);
            // Key TIMER yields TXT_MODE_TIMER and TXT_MODE_TIMER_DESC, both reused on the loading
            // screen.
            mode.title = $"TXT_MODE_{key}";
            mode.description = $"TXT_MODE_{key}_DESC";
            mode.loadingTitle = mode.title;
            mode.loadingDescription = mode.description;
            return mode;
        }

        /// <summary>Each scene's skin list and skin banner.</summary>
        private static void SkinManagement()
        {
            // Every SkinManager gets the same Skins list object.
            Stage.Object("SkinManager").AddComponent<SkinManager>().Skins = Skins;
            SkinNotification();
        }

        /// <summary>The managers that live across scenes (their Awake keeps the first one).</summary>
        private static void BuildManagers()
        {
            Stage.Add<App>("App");
            SkinManagement();
            GameModeManager modes = Stage.Object("GameModeManager").AddComponent<GameModeManager>();
            // Timer, the first mode, and City are the defaults.
            modes.references.defaultMode = Modes[0];
            modes.references.gameModes = Modes;
            MapManager maps = Stage.Object("MapManager").AddComponent<MapManager>();
            maps.references.defaultMap = Maps[0];
            maps.references.maps = Maps;
            BuildAchievements();
            RankManager ranks = Stage.Object("RankManager").AddComponent<RankManager>();
            // Ten ranks, rank i needing i × 20 xp: rank 0 at 0, rank 9 at 180, with hues stepping
            // by 0.1.
            ranks.references.ranks = Enumerable.Range(0, 10).Select(i => new RankManager.RankParameters
            {
                icon = Stage.Sprite($"Rank {i}"),
                mainColor = Color.HSVToRGB(i / 10f, 0.6f, 1f),
                xpRequired = i * 20,
            }).ToArray();
            Stage.Add<AdManager>("AdManager");
            Stage.Add<IAPManager>("IAPManager");
            Stage.Add<AnalyticsManager>("AnalyticsManager");
        }

        private static void BuildHome()
        {
            // The cross-scene managers are built into Home, the first scene loaded.
            BuildManagers();
            HomeManager home = Stage.Object("Home").AddComponent<HomeManager>();
            HomeManager.EditorReferences r = home.references;
            r.level = Stage.Add<HomeLevel>("Level", home.transform);
            r.pseudo = Stage.Add<HomePseudo>("Pseudo", home.transform);
            r.settings = Stage.Add<HomeSettings>("Settings", home.transform);
            r.skins = Stage.Add<HomeSkins>("Skins", home.transform);
            r.modes = Stage.Add<HomeModes>("Modes", home.transform);
            r.play = Stage.Add<HomePlay>("Play", home.transform);
            r.hole = Stage.Add<HomeHole>("Hole", home.transform);

            HomeLevel level = r.level;
            // The rank-up popup's parts live under rankUpObject, which starts hidden along with
            // the extra-points text.
            Under(level.rankUpObject, level.rankUpPopup, level.fadeImage, level.rankUpMedal, level.rankUpNextMedal, level.rankUpButton);
            level.rankUpObject.SetActive(false);
            level.additionalPointsText.gameObject.SetActive(false);
            level.xpBarImage.sprite = Stage.Sprite("XP bar");
            // Callbacks are named through nameof, so renaming one is caught by the compiler.
            Stage.Button(level.rankUpButton.gameObject, level, nameof(HomeLevel.CALLBACK_BUTTON_CloseRankUpPopup));

            Stage.EndEdit(r.pseudo.pseudoField, r.pseudo, nameof(HomePseudo.CALLBACK_EVENT_OnChangePseudo));

            HomeSettings settings = r.settings;
            Under(settings.settingsPopupObject, settings.fadeImage, settings.popupTransform, settings.vibrationIcon, settings.vibrationText, settings.GDPRObject);
            // Renamed so that console commands can reach them as "tap OpenSettings" and "tap
            // ToggleVibrations".
            settings.settingsButton.name = "OpenSettings";
            settings.vibrationIcon.name = "ToggleVibrations";
            Stage.Button(settings.settingsButton.gameObject, settings, nameof(HomeSettings.CALLBACK_BUTTON_OpenSettings));
            Stage.Button("CloseSettings", settings.settingsPopupObject.transform, settings, nameof(HomeSettings.CALLBACK_BUTTON_CloseSettings));
            Stage.Button(settings.vibrationIcon.gameObject, settings, nameof(HomeSettings.CALLBACK_BUTTON_ToggleVibrations));
            Stage.Button("PrivacyPolicy", settings.GDPRObject.transform, settings, nameof(HomeSettings.CALLBACK_BUTTON_ShowPrivacyPolicy));
            settings.vibrationOnSprite = Stage.Sprite("Vibrations on");
            settings.vibrationOffSprite = Stage.Sprite("Vibrations off");
            InApp(settings.noAdsButton.gameObject, IAPManager.NO_ADS_ID);

            HomeSkins skins = r.skins;
            Carousel(skins.skinsPopupObject, skins.skinContentTransform, skins.scrollView, skins.slotPrefab, skins.selectSkinButton, skins.buySkinButton);
            skins.buttonTransfrom.name = "OpenSkins";
            Stage.Button(skins.buttonTransfrom.gameObject, skins, nameof(HomeSkins.CALLBACK_BUTTON_OpenSkins));
            Stage.Button("CloseSkins", skins.skinsPopupObject.transform, skins, nameof(HomeSkins.CALLBACK_BUTTON_CloseSkins));
            Stage.Button(skins.selectSkinButton, skins, nameof(HomeSkins.CALLBACK_BUTTON_SelectSkin));
            // The buy button gets no product id here.
            InApp(skins.buySkinButton, null);
            skins.selectSkinButton.AddComponent<Image>().sprite = Stage.Sprite("Select");
            skins.buySkinButton.AddComponent<Image>().sprite = Stage.Sprite("Buy");
            skins.newSkinNotificationObject.AddComponent<Image>().sprite = Stage.Sprite("New skin");

            HomeModes modes = r.modes;
            Carousel(modes.modePopupObject, modes.skinContentTransform, modes.scrollView, modes.slotPrefab);
            modes.buttonTransfrom.name = "OpenGameModes";
            Stage.Button(modes.buttonTransfrom.gameObject, modes, nameof(HomeModes.CALLBACK_BUTTON_OpenGameModes));
            Stage.Button("CloseGameModes", modes.modePopupObject.transform, modes, nameof(HomeModes.CALLBACK_BUTTON_CloseGameModes));
            // SelectMode is placed inside the mode slot template rather than in the popup.
            Stage.Button("SelectMode", modes.slotPrefab.transform, modes, nameof(HomeModes.CALLBACK_BUTTON_SelectMode), modes.slotPrefab);

            HomePlay play = r.play;
            Stage.Button(play.playButton.gameObject, play, nameof(HomePlay.CALLBACK_BUTTON_Play));
            Stage.Button(play.startBiggerButton, play, nameof(HomePlay.CALLBACK_BUTTON_PlayBigger));
            Under(play.playButton.gameObject, play.playText, play.bestScoreText);
            play.playText.text = "PLAY";
        }

        /// <summary>A popup holding a snapping scroll view whose content holds the inactive slot template.</summary>
        private static void Carousel(GameObject popup, RectTransform content, ScrollRect view, Component slot, params GameObject[] buttons)
        {
            // Nesting runs popup, content, scroll view, the view's content, then the slot; extra
            // buttons go straight under the popup, and passing none is fine.
            Under(popup, content);
            Under(content.gameObject, view);
            view.gameObject.AddComponent<SnapScrollView>();
            Under(view.content.gameObject, slot);
            // Slots are 200 wide, so Program.InView's 100 either side of centre spans one slot.
            slot.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
            slot.gameObject.SetActive(false);
            Under(popup, buttons);
        }

        private static void InApp(GameObject button, string productId)
        {
            // The purchase component sits on the button's own object and is wired to it; its
            // loading object starts hidden and the product id is set last, after Fill.
            UIInApp inApp = button.AddComponent<UIInApp>();
            inApp.references.button = Stage.Button(button, inApp, nameof(UIInApp.CALLBACK_BUTTON_Purchase));
            Stage.Fill(inApp);
            inApp.references.loadingObject.SetActive(false);
            inApp.ProductId = productId;
        }

        private static void Under(GameObject parent, params Object[] children)
        {
            // Takes GameObjects or Components, and anything else fails the cast;
            // worldPositionStays false keeps each child's local position, rotation and scale.
            foreach (Object child in children)
                (child is GameObject go ? go.transform : ((Component)child).transform).SetParent(parent.transform, false);
        }

        private static void Under(Component parent, params Object[] children)
        {
            Under(parent.gameObject, children);
        }
    }
}
