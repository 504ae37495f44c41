/*
 * Home screen tests drive the game through the GameTest helpers. Each test sets saved PlayerData
 * or manager state, then loads scene 0 or calls Restart. It then runs scripted commands such as
 * tap, wait, swipe and type. Finally it checks the screen text that Run or Restart returns for
 * "name: value" lines, along with PlayerPrefs, the Log and singleton state. Each test begins from
 * its own data, since several expect default values such as zero XP and the "Player" pseudo.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class HomeTests : GameTest
    {
        [Fact]
        public void StartShowsSavedRankPseudoModeAndSkin()
        {
            // The data is saved before Restart so the home screen reads it back from storage
            // rather than from memory.
            PlayerData data = PlayerData.Instance;
            data.Pseudo = "Ann";
            data.Xp = 30;
            data.SetSkinUnlocked(3);
            data.Skin = 3;
            data.LastMode = "SpeedRun";
            data.SetBestScore("SpeedRun", 42.5f);
            data.SaveData();

            string screen = Restart();

            // Xp 30 is expected to sit in rank 1 with 10 of its 40 points, so the bar fill is 10 /
            // 40 = 0.25.
            Assert.Contains("rankImage: [Rank 1]", screen);
            Assert.Contains("xpBarImage: [XP bar] fill 0.25", screen);
            Assert.Contains("xpText: 10/40", screen);
            Assert.Contains("pseudoField: Ann (#FFDA33)", screen);
            Assert.Contains("playText: PLAY (#33B2FF)", screen);
            Assert.Contains("bestScoreText: Best: 42.50% (#33B2FF)", screen);
            Assert.Contains("skinContainer: [Skin 3]", screen);
        }

        [Fact]
        public void XpRewardFillsTheBarThenPassesARankInAPopup()
        {
            // From zero XP, a reward of 10 is expected to fill half the rank 0 bar (0.50). Another
            // 15 makes 25, which passes into rank 1 with 5 of 40 points left over, and a rank-up
            // popup is shown.
            RankManager.Instance.AddXpReward(10);
            SceneManager.LoadScene(0);
            Assert.Contains("+10", Run("wait 0.5"));
            Assert.Contains("xpBarImage: [XP bar] fill 0.50", Run("wait 1"));

            RankManager.Instance.AddXpReward(15);
            SceneManager.LoadScene(0);
            string screen = Run("wait 2");
            Assert.Contains("rankUpMedal: [Rank 0]", screen);
            Assert.Contains("rankUpNextMedal: [Rank 1]", screen);
            Assert.Contains("xpText: 5/40", screen);
            Assert.Contains("rankImage: [Rank 1]", screen);
            // Tapping the popup's button closes it, so its medal no longer appears on the screen.
            Assert.DoesNotContain("rankUpNextMedal", Run("tap rankUpButton", "wait 0.5"));
        }

        [Fact]
        public void PseudoIsSavedAndAnEmptyOneKeepsTheOldName()
        {
            Run("type pseudoField New Name");
            Assert.Equal("New Name", PlayerPrefs.GetString(PlayerData.PLAYER_PREFS_NAME));
            // Typing nothing into the field keeps the saved name instead of clearing it.
            Assert.Contains("pseudoField: New Name", Run("type pseudoField"));
        }

        [Fact]
        public void SkinWonByAnAchievementIsBadgedThenSelectedInTheGallery()
        {
            // Five games complete the achievement that gives skin 10, and the home screen is
            // expected to badge the new skin until the gallery is opened.
            AchievementManager.Instance.SetPersistentData(AchievementKeys.Games, 5);
            SceneManager.LoadScene(0);
            Assert.Contains("[New skin]", Run("wait 1"));

            string screen = Run("tap OpenSkins", "wait 1", "swipe scrollView -2000", "wait 1");
            Assert.DoesNotContain("[New skin]", screen);
            Assert.Contains("skinImage: [Skin 10]", screen);
            Assert.Contains("progressionText: 5 / 5", screen);
            // Back on the slot while its achievement panel collapses: the panel opens again.
            Run("swipe scrollView -200", "wait 0.1", "swipe scrollView 200", "wait 1");
            // Exactly one slot is at full scale, the one in focus; after scrolling away and back,
            // its achievement panel must be shown again.
            Assert.True(Object.FindObjectsOfType<HomeSkinSlot>().Single(s => s.transform.localScale == Vector3.one).achievementObject.activeSelf);
            screen = Run("tap selectSkinButton", "tap CloseSkins", "wait 1");
            Assert.Contains("skinContainer: [Skin 10]", screen);
            Assert.Contains("pseudoField: Player (#33FFC7)", screen);
            Assert.Equal(10, PlayerPrefs.GetInt(PlayerData.PLAYER_PREFS_SKIN));
        }

        [Fact]
        public void PurchasesUnlockOnlyWhenPaid()
        {
            UIInApp buy = HomeManager.Instance.references.skins.buySkinButton.GetComponent<UIInApp>();
            // Payments are refused at first, so both purchases leave the loading indicator off,
            // the button usable, skin 1 locked and ads on.
            Assert.Contains("buySkinButton: [Buy]", Run("tap OpenSkins", "wait 1", "swipe scrollView -200", "wait 1", "tap buySkinButton", "tap noAdsButton"));
            Assert.False(buy.references.loadingObject.activeSelf);
            Assert.True(buy.references.button.interactable);
            Assert.False(PlayerData.Instance.IsSkinUnlocked(1));
            Assert.False(DalmevanServiceLocator.Ads.IsPremium());

            // Once payments are accepted, the same taps unlock skin 1, log an analytics event and
            // make the player premium.
            DalmevanSauce.TestPaymentsAccepted = true;
            string screen = Run("tap buySkinButton", "tap noAdsButton");
            Assert.Contains("selectSkinButton: [Select]", screen);
            Assert.DoesNotContain("[Buy]", screen);
            Assert.True(PlayerData.Instance.IsSkinUnlocked(1));
            Assert.Contains("[analytics] BuySkin:1", Log.ToString());
            Assert.True(DalmevanServiceLocator.Ads.IsPremium());
        }

        [Fact]
        public void SettingsToggleVibrationsAndShowPrivacy()
        {
            Assert.Contains("vibrationText: Vibrations / Yes", Run("tap OpenSettings", "wait 1"));
            Assert.Contains("vibrationText: Vibrations / No", Run("tap ToggleVibrations", "tap PrivacyPolicy"));
            // Turning vibrations off is stored as 0 in PlayerPrefs.
            Assert.Equal(0, PlayerPrefs.GetInt(PlayerData.PLAYER_PREFS_VIBRATIONS));
            Assert.Contains("[ads] GDPR consent settings shown", Log.ToString());
            Assert.DoesNotContain("vibrationText", Run("tap CloseSettings", "wait 1"));
        }

        [Fact]
        public void ChosenModeIsSavedAndShownOnPlay()
        {
            // The third mode in the list is expected to be SpeedRun; it has no best score yet, so
            // 0.00% is shown.
            string screen = Run("tap OpenGameModes", "wait 1", "swipe scrollView -400", "tap SelectMode 2", "tap CloseGameModes", "wait 1");
            Assert.Contains("playText: PLAY (#33B2FF)", screen);
            Assert.Contains("bestScoreText: Best: 0.00% (#33B2FF)", screen);
            Assert.Equal("SpeedRun", PlayerPrefs.GetString(PlayerData.PLAYER_PREFS_LAST_MODE));
        }

        [Fact]
        public void PlayLoadsTheModeOnTheDefaultMapAndPlayBiggerAfterAVideo()
        {
            string loaded = null;
            SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;
            // A tap right after the scene starts loads nothing; after two more seconds the same
            // tap loads the Timer scene on the City map.
            Run("tap playButton", "wait 0.1");
            Assert.Null(loaded);
            Run("wait 2", "tap playButton", "wait 0.1");
            Assert.Equal("Timer", loaded);
            Assert.Equal("City", PlayerPrefs.GetString(PlayerData.PLAYER_PREFS_LAST_MAP));
            Assert.False(App.Instance.enableBigStart);

            Restart();
            loaded = null;
            // The bigger start goes through a rewarded video and leaves enableBigStart set, while
            // a plain play leaves it false.
            Run("wait 3", "tap startBiggerButton", "wait 0.1");
            Assert.Contains("[ads] rewarded video watched", Log.ToString());
            Assert.True(App.Instance.enableBigStart);
            Assert.Equal("Timer", loaded);
        }

        [Fact]
        public void OddSavedDataRanksPastTheTableAndFallsBackToDefaults()
        {
            PlayerData data = PlayerData.Instance;
            // Xp 1100 is expected to be rank 11 with 20 of 180 points, while the rank image stays
            // at Rank 9.
            data.Xp = 1100;
            data.Skin = 5;
            data.LastMode = "Gone";
            data.SaveData();

            string screen = Restart();

            Assert.Equal(11, RankManager.Instance.CachedRank);
            Assert.Contains("rankImage: [Rank 9]", screen);
            Assert.Contains("xpText: 20/180", screen);
            Assert.True(PlayerData.Instance.IsSkinUnlocked(13));
            // Skin 5 was saved without being unlocked, and mode "Gone" matches nothing, so the
            // default skin 0 and a default play color are expected.
            Assert.Contains("skinContainer: [Skin 0]", screen);
            Assert.Contains("playText: PLAY (#FFCC00)", screen);
        }
    }
}
