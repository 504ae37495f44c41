/*
 * Plays whole rounds of each game mode through scripted commands passed to Run, then checks the
 * screen text it returns, the saved player data and the log. Play drives the home screen into a
 * round. Continue, Stick, Drop and Kill push input, objects or holes between waits. Tests that
 * reach inside a round move transforms or set private fields with Game.Stage.Set, then wait so the
 * game's own update acts on the change. Restart resets the game between rounds within one test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A round of each mode from the home screen to its end and back home, and the rules the
    /// rounds rest on, tried inside a started round.
    /// </summary>
    public class RoundTests : GameTest
    {
        /// <summary>
        /// Chooses the mode and plays for the given time: 3 s stand the holes on their spawn
        /// points in the countdown (nobody moves or has scored), 6 s start the round.
        /// </summary>
        private string Play(int mode, float seconds = 6)
        {
            // Each one-second wait lets a screen's transition finish before the next tap; the text
            // returned is the screen after the final wait.
            return Run("wait 3", "tap OpenGameModes", "wait 1", $"tap SelectMode {mode}", "wait 1", "tap CloseGameModes", "wait 1", "tap playButton", $"wait {seconds}");
        }

        /// <summary>Taps the continue button the end screen shows (with a video when the reward is above 1).</summary>
        private string Continue(string end)
        {
            // The end screen lists its continue object as, for example, "continueRVObject:
            // CONTINUE"; the capture group takes that object name, so the tap hits whichever
            // continue button is shown.
            return Run("tap " + Regex.Match(end, "(continue\\w+Object): CONTINUE").Groups[1].Value, "wait 3");
        }

        /// <summary>
        /// A property, not a stored list: it re-reads the manager on each access, so after holes
        /// are eaten an index such as Holes[1] can name a different hole.
        /// </summary>
        private static List<Hole> Holes => BaseGameManager.Instance.CurrentHoles;

        private string Stick(Vector3 direction)
        {
            // Scales to half deflection, e.g. (3, 0, 4) becomes (0.3, 0, 0.4); a zero vector stays
            // zero, so Stick(Vector3.zero) centres the stick.
            direction = direction.normalized * 0.5f;
            // Only x and z are sent, because holes move on the ground plane.
            return Run($"stick {direction.x} {direction.z}");
        }

        [Fact]
        public void TimerRoundRanksByPointsRewardsStarsSavesAndVideoDoublesTheReward()
        {
            Play(0);
            Hole player = BaseGameManager.Instance.CurrentHole;
            // Steers the player toward the world origin.
            Stick(Vector3.zero - player.transform.position);
            Assert.Contains("timeText: 01:", Run("wait 20"));
            // The tutorial has faded out; shown again, it is opaque.
            UITutorial tutorial = hole.defaultgame.UIManager.Instance.references.tutorial;
            tutorial.Show();
            Assert.Equal(1f, tutorial.content.alpha);
            // Holes[1] gets twice the player's points, so the player ends the round second.
            Holes[1].AddPoints(200000);
            player.AddPoints(100000);
            // The round's timer runs out within these 110 seconds.
            string end = Run("wait 110");
            // The stars are listed rank by rank. The player's row shows 10, the second entry, and
            // its XP grows by that reward.
            Assert.Equal("20 10 5 2 2 1 1", string.Join(" ", Regex.Matches(end, "starText: (\\d+)").Select(m => m.Groups[1].Value)));
            Assert.Matches("pseudoText: Player \\(#\\w+\\)\\nstarText: 10\\n", end);
            Assert.Equal(10, PlayerData.Instance.Xp);
            Assert.Equal(player.Points, (int)PlayerData.Instance.GetBestScore("Timer"));
            Assert.True(AchievementManager.Instance.GetState(AchievementKeys.EatAnything) > 0);
            Assert.Equal(1, AchievementManager.Instance.GetState(AchievementKeys.Games));
            Assert.Contains("[analytics] GameFinished", Log.ToString());
            Assert.Contains("[device] vibrate", Log.ToString());
            // The video continue pays the reward again, so XP goes from 10 to 20.
            Assert.Contains("additionalPointsText: +20", Run("tap continueRVObject", "wait 0.5"));
            Assert.Equal(20, PlayerData.Instance.Xp);
        }

        [Fact]
        public void BattleRoyaleRoundEndsOnTheRankAndGoesHome()
        {
            Play(1);
            Assert.Equal(20, Holes.Count);
            // The stick is held while 300 seconds run, and the round ends on a rank.
            string end = Run("stick 0.5 0", "wait 300");
            Assert.Matches("rankText: \\d+(st|nd|rd|th)", end);
            Assert.Equal(BaseGameManager.Instance.Reward, PlayerData.Instance.Xp);
            Assert.Contains("playText: PLAY", Continue(end));
        }

        [Fact]
        public void SpeedRunRoundShowsTheShareAndSavesTheBest()
        {
            Play(2);
            Assert.Contains("currentScoreText: ", Run("stick 0.5 0", "wait 20"));
            // The hole stops; 8 of 21 objects is 38.095...%, where rounding and truncating differ.
            hole.speedrungame.GameManager manager = hole.speedrungame.GameManager.InstanceMode;
            // The centred stick and the wait let the hole stop, so no further capture changes the
            // counts set next.
            Run("stick 0 0", "wait 5");
            // 8 of 21 is 0.380952...; rounding to two decimals gives 38.10, while truncating would
            // give 38.09.
            Game.Stage.Set(manager, "_fallingObjectCount", 21);
            Game.Stage.Set(manager, "_capturedCount", 8);
            string end = Run("wait 105");
            Assert.Contains("progressionText: 38.10%", end);
            Assert.Equal(38.1f, PlayerData.Instance.GetBestScore("SpeedRun"));
            Assert.Contains("bestScoreText: Best: 38.10%", Continue(end));
        }

        [Fact]
        public void SpeedRunRewardFollowsTheThresholdsReached()
        {
            // Traced thresholds: a score of 0 gives 0 stars, 0.2 gives 1, 0.51 gives 2 and a full
            // 1 gives 20.
            Assert.Equal(0, hole.speedrungame.GameManager.GetStarRewardByScore(0f));
            Assert.Equal(1, hole.speedrungame.GameManager.GetStarRewardByScore(0.2f));
            Assert.Equal(2, hole.speedrungame.GameManager.GetStarRewardByScore(0.51f));
            Assert.Equal(20, hole.speedrungame.GameManager.GetStarRewardByScore(1f));
        }

        /// <summary>People given table indexes 18 and 19 (worth 23 and 28) fall into two holes.</summary>
        [Fact]
        public void CaptureScoresThroughTheTableForTheHoleWhosePipeItPassed()
        {
            Play(0, 3);
            // People need size 1, so any hole can swallow them from the start. Two are dropped and
            // the third is disabled, leaving no other person to score.
            FallingObjectBehaviour[] people = BaseGameManager.Instance.CurrentFallingObjects.Where(f => f.FallingObject.SizeRequired == 1).Take(3).ToArray();
            Drop(people[0], Holes[0], 18);
            Drop(people[1], Holes[1], 19);
            people[2].ForceDisableObject();
            string screen = Run("wait 1.5");
            Assert.Equal(23, Holes[0].Points);
            Assert.Equal(28, Holes[1].Points);
            // The total of 23 + 28 = 51 shows that nothing else was captured during the wait.
            Assert.Equal(51, Holes.Sum(h => h.Points));
            Assert.Contains("floatingText(Clone): +23", screen);
            Assert.Contains("levelUpText: Size up!", screen);
            SmoothFollow follow = CameraManager.Instance.references.follow;
            // Maps levels 1 to 20 onto 0 to 1; at level 2 the ratio is 1/19, so distance is 13 +
            // 162/19.
            float ratio = (Holes[0].Level - 1) / 19f;
            Assert.Equal((Mathf.Lerp(13, 175, ratio), Mathf.Lerp(16, 130, ratio)), (follow.distance, follow.height));
        }

        private static void Drop(FallingObjectBehaviour person, Hole hole, int points)
        {
            // Overwrites the person's points, then places it 0.3 above the hole's centre so it
            // falls straight in.
            Game.Stage.Set(person.FallingObject, "_points", points);
            person.transform.position = hole.transform.position + Vector3.up * 0.3f;
        }

        [Fact]
        public void HoleCoreKillsOnlyASmallerHoleFullyInsideAndTheVictimComesBack()
        {
            Play(0, 3);
            Hole player = Holes[0], twin = Holes[1], big = Holes[2];
            // Only big is raised to level 5, so player and twin stay equal.
            big.SetLevel(5);
            // An equal twin on top of the player, and big 6 units away, must kill nobody.
            twin.transform.position = player.transform.position;
            big.transform.position = player.transform.position + new Vector3(6, 0, 0);
            Run("wait 0.2");
            Assert.False(player.IsDead || twin.IsDead);
            twin.transform.position += new Vector3(-10, 0, 0);
            // With twin moved off and big only 3 units from the player, the player is now inside
            // big's core.
            big.transform.position = player.transform.position + new Vector3(3, 0, 0);
            string color = ColorUtility.ToHtmlStringRGB(big.CurrentSkinParameters.mainColor);
            Assert.Contains($"killerText: Eaten by <color=#{color}>{big.Pseudo}</color>", Run("wait 0.2"));
            Assert.True(player.IsDead && !twin.IsDead);
            Assert.Equal(5, big.Points);
            // Big moves away so the respawned player is not eaten again.
            big.transform.position += new Vector3(0, 0, 40);
            // After the respawn delay the killer line is gone from the screen.
            Assert.DoesNotContain("killerText", Run($"wait {Hole.RESPAWN_DELAY}"));
            Assert.False(player.IsDead);
        }

        [Fact]
        public void KillsWithinTheCooldownMakeAStreak()
        {
            Play(0, 7);
            // The player stands off the spawn points the victims come back on, and the other
            // holes stand still far from it.
            Holes[0].transform.position = Vector3.zero;
            foreach (Hole other in Holes.Skip(1))
            {
                // With their controllers disabled, the bots stay where they are placed.
                other.GetComponent<HoleController>().enabled = false;
                other.transform.position = new Vector3(0, 0, 40);
            }
            // Level 3 makes the player larger than the level-1 victims that Kill creates.
            Holes[0].SetLevel(3);
            Assert.Contains("killText: Kill! +5", Kill(Holes[1]));
            Run("wait 0.5");
            Assert.Contains("killText: Double kill! +5", Kill(Holes[2]));
            // Waiting past the cooldown restarts the streak at "Kill!", while the kill count keeps
            // the total of 3.
            Run($"wait {hole.defaultgame.GameManager.GAME_KILL_COOLDOWN + 1}");
            string screen = Kill(Holes[3]);
            Assert.Contains("killText: Kill! +5", screen);
            Assert.Contains("countText: 3 kills", screen);
        }

        private string Kill(Hole victim)
        {
            // A level-1 victim on the player's centre is swallowed; 0.1 seconds lets the kill
            // register.
            victim.SetLevel(1);
            victim.transform.position = Holes[0].transform.position;
            return Run("wait 0.1");
        }

        [Fact]
        public void RankingPutsThePlayerFirstWithoutCrownUntilSomeoneScoresThenCrownsTheLeader()
        {
            Play(0, 3);
            hole.defaultgame.GameManager manager = hole.defaultgame.GameManager.InstanceMode;
            UIRealTimeRankingElement[] rows = hole.defaultgame.UIManager.Instance.RankingComponent.rankingElements;
            // With no points scored, the player ranks first with the singular "pt" and no hole
            // wears a crown.
            manager.UpdateRanking();
            Assert.Equal("1 - 0 pt " + PlayerData.Instance.Pseudo, rows[0].scoreText.text);
            Assert.DoesNotContain(Holes, h => h.references.crown.gameObject.activeSelf);
            Holes[3].AddPoints(7);
            Holes[5].AddPoints(9);
            manager.UpdateRanking();
            // Scores above 1 take the plural "pts".
            Assert.Equal($"1 - 9 pts {Holes[5].Pseudo}", rows[0].scoreText.text);
            Assert.Equal($"2 - 7 pts {Holes[3].Pseudo}", rows[1].scoreText.text);
            // Only the leader wears the crown.
            Assert.Equal(new[] { Holes[5] }, Holes.Where(h => h.references.crown.gameObject.activeSelf));
        }

        [Fact]
        public void BattleRoyaleEndsOnThePlayersDeathOnTheLastHoleAndWhenAllLeftAreAtMaxLevel()
        {
            Play(1, 3);
            Hole big = Holes[1];
            // A max-level hole at the origin eats the 16 bots moved onto it, leaving 20 - 16 = 4
            // holes.
            big.SetLevel(Hole.MAX_LEVEL);
            big.transform.position = Vector3.zero;
            foreach (Hole bot in Holes.Skip(2).Take(16).ToList())
                bot.transform.position = Vector3.zero;
            Run("wait 0.1");
            Assert.Equal(4, Holes.Count);
            // The player is eaten fourth from last, so it ranks 4th and earns a reward of 10.
            Holes[0].transform.position = Vector3.zero;
            string end = Run("wait 3");
            Assert.Contains("title: You got eaten!", end);
            Assert.Contains("rankText: 4th", end);
            Assert.Contains("rewardText: 10", end);
            Assert.Contains($"{big.Pseudo}</color>", end);
            Assert.Equal(10, PlayerData.Instance.Xp);
            // The ranking still updates with three holes left and the player gone.
            hole.battleroyalegame.GameManager.InstanceMode.UpdateRanking();

            Restart();
            Play(1, 3);
            // A max-level player eats every bot gathered on it, which is a victory ranked 1st that
            // earns 30.
            Holes[0].SetLevel(Hole.MAX_LEVEL);
            foreach (Hole bot in Holes.Skip(1).ToList())
                bot.transform.position = Holes[0].transform.position;
            end = Run("wait 3");
            Assert.Contains("title: Victory!", end);
            Assert.Contains("rankText: 1st", end);
            Assert.Contains("rewardText: 30", end);
            Assert.DoesNotContain("killerText", end);
            // A killer set after a round without one shows the line again.
            hole.battleroyalegame.UIManager.Instance.GameOverComponent.SetKiller(Holes[0]);
            Assert.Contains("killerText: Eaten by", Run());

            Restart();
            Play(1, 3);
            // With every hole at max level except Holes[1], that hole is eaten on Holes[2]. The 19
            // holes left are all at max level, which ends the round as a victory.
            Holes.ForEach(h => h.SetLevel(Hole.MAX_LEVEL));
            Holes[1].SetLevel(Hole.MAX_LEVEL - 1);
            Holes[1].transform.position = Holes[2].transform.position;
            Assert.Contains("title: Victory!", Run("wait 3"));
            Assert.Equal(19, Holes.Count);
        }
    }
}
