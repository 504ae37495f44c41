using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A round of each mode from the home screen to its end and back home.</summary>
    public class RoundTests : GameTest
    {
        private string Play(int mode)
        {
            return Run("wait 3", "tap OpenGameModes", "wait 1", $"tap SelectMode {mode}", "wait 1", "tap CloseGameModes", "wait 1", "tap playButton", "wait 6", "stick 0.5 0");
        }

        [Fact]
        public void TimerRoundEndsWithStarsSavesXpAndBestScoreAndRewardsAtHome()
        {
            Play(0);
            Assert.Contains("timeText: 01:", Run("wait 20"));
            string end = Run("wait 110");
            Assert.Equal(7, Regex.Matches(end, "starText").Count);
            int reward = BaseGameManager.Instance.Reward;
            Assert.True(reward > 0);
            Assert.Equal(reward, PlayerData.Instance.Xp);
            Assert.Equal(BaseGameManager.Instance.CurrentHole.Points, (int)PlayerData.Instance.GetBestScore("Timer"));
            Assert.Contains($"additionalPointsText: +{reward}", Run("tap continueNormalObject", "wait 1"));
        }

        [Fact]
        public void BattleRoyaleRoundEndsOnTheRankAndGoesHome()
        {
            Play(1);
            Assert.Equal(20, BaseGameManager.Instance.CurrentHoles.Count);
            string end = Run("wait 300");
            Assert.Matches("rankText: \\d+(st|nd|rd|th)", end);
            Assert.Contains("playText: PLAY", Run("tap continueNormalObject", "wait 3"));
        }

        [Fact]
        public void SpeedRunRoundShowsTheShareAndSavesTheBest()
        {
            Play(2);
            Assert.Contains("currentScoreText: ", Run("wait 20"));
            string end = Run("wait 110");
            hole.speedrungame.GameManager manager = hole.speedrungame.GameManager.InstanceMode;
            Assert.Contains($"progressionText: {manager.ScorePercent:0.00}%", end);
            Assert.Equal(manager.ScorePercent, PlayerData.Instance.GetBestScore("SpeedRun"), 2);
            Assert.Contains("playText: PLAY", Run("tap continueNormalObject", "wait 3"));
        }

        [Fact]
        public void SpeedRunRewardFollowsTheThresholdsReached()
        {
            Assert.Equal(0, hole.speedrungame.GameManager.GetStarRewardByScore(0f));
            Assert.Equal(1, hole.speedrungame.GameManager.GetStarRewardByScore(0.2f));
            Assert.Equal(2, hole.speedrungame.GameManager.GetStarRewardByScore(0.51f));
            Assert.Equal(20, hole.speedrungame.GameManager.GetStarRewardByScore(1f));
        }
    }
}
