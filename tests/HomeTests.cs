using UnityEngine;
using Xunit;

namespace Tests
{
    public class HomeTests : GameTest
    {
        [Fact]
        public void StartShowsSavedRankPseudoModeAndSkin()
        {
            PlayerData data = PlayerData.Instance;
            data.Pseudo = "Ann";
            data.Xp = 30;
            data.SetSkinUnlocked(3);
            data.Skin = 3;
            data.LastMode = "SpeedRun";
            data.SetBestScore("SpeedRun", 42.5f);
            data.SaveData();

            string screen = Restart();

            Assert.Contains("rankImage: [Rank 1]", screen);
            Assert.Contains("xpBarImage: [XP bar] fill 0.25", screen);
            Assert.Contains("xpText: 10/40", screen);
            Assert.Contains("pseudoField: Ann (#" + ColorUtility.ToHtmlStringRGB(Game.Scenes.Skins[3].mainColor) + ")", screen);
            Assert.Contains("playText: PLAY (#33B3FF)", screen);
            Assert.Contains("bestScoreText: Best: 42.5% (#33B3FF)", screen);
            Assert.Contains("skinContainer: [Skin 3]", screen);
        }
    }
}
