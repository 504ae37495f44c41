/*
 * Runs a single solo round against six bots. Awake registers the static instance, and Start calls
 * GameInit, which prepares the loading screen and launches LoadGameCoroutine. That coroutine loads
 * the map scene additively, spawns the local player and the bots, then calls CountdownStart. The
 * countdown ends in GameStart, which launches GameCoroutine and RankingCoroutine, and
 * GameCoroutine calls GameEnd when time runs out. During play, ProcessCapture and ProcessKill
 * update points, XP and achievement data, and _hasGameEnded makes both ignore events after the
 * end. Spawning, ranking, scoring and the final leaderboard all share the inherited hole list and
 * dictionary.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace hole.defaultgame
{
    public class GameManager : BaseGameManager
    {
        /// <summary>
        /// Inspector-assigned data; its prefab is instantiated for the local player and for every
        /// bot in LoadGameCoroutine.
        /// </summary>
        [Serializable]
        public class EditorReferences
        {
            public Hole holePrefab;
        }
        
        /// <summary>
        /// Set in Awake to the most recently awakened manager and never cleared in this class.
        /// </summary>
        public static GameManager    InstanceMode = null;
        public const int GAME_DURATION_IN_SECONDS = 120;    // Durée d'une partie en secondes
        public const float GAME_KILL_COOLDOWN = 5f;     // En seconde, durée entre deux kills pour avoir un streak
        /// <summary>
        /// Indexed by hole level: ProcessCapture and ProcessKill pass entries [Level] and [Level +
        /// 1] to AddXp as the current and next thresholds, so a level 1 hole gets 10 and 17.
        /// </summary>
        private static readonly int[] XP_TABLE = {0,10,17,24,31,38,45,52,59,66,73,80,87,94,101,108,115,122,129,136,-1,-1};    // XP nécessaires pour atteindre le level index
        /// <summary>
        /// Indexed by the eaten object's Points value, not by a running score: an object with
        /// Points 15 awards 16 points and 16 XP, so that value must stay within 0 to 20.
        /// </summary>
        private static readonly int[] POINTS_PER_SIZE_TABLE = {0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 23, 28, 30};   // Points gagnés lorsqu'on mange quelque chose de taille size
        /// <summary>
        /// Indexed by the zero-based final rank after sorting by points, so first place gets 20
        /// stars and seventh gets 1; the seven entries match the player plus six bots.
        /// </summary>
        private static readonly int[] STAR_REWARD_TABLE = { 20, 10, 5, 2, 2, 1, 1 };    // Reward en étoiles selon le rang final
        
        private Map  _currentMap;

        // Timers pour le Streak
        private float _lastKillTime = 0f;
        /// <summary>
        /// Counts only kills made by the local player; the kill counter shows it and the
        /// achievements receive it.
        /// </summary>
        private int   _killCount = 0;
        /// <summary>
        /// Length of the local player's current streak; it resets to 1 when the gap since
        /// _lastKillTime exceeds GAME_KILL_COOLDOWN.
        /// </summary>
        private int _consecutiveKillCount = 0;
        
        /// <summary>
        /// Références éditeur.
        /// </summary>
        [SerializeField]
        public EditorReferences references = new();
        
        protected override void Awake ()
        {
            base.Awake ();
            InstanceMode = this;

            // Without the App singleton the round cannot be set up, so scene 0 is loaded instead,
            // and this manager is disabled so that its Start does not run GameInit.
            if (App.Instance == null)
            {
                SceneManager.LoadScene(0);
                enabled = false;
                return;
            }
        }

        /// <summary>
        /// Unity calls Start only while the component is enabled, so disabling it in Awake also
        /// skips this round setup.
        /// </summary>
        void Start ()
        {
            GameInit();
        }
        
        /// <summary>
        /// Fonction initialisant une partie
        /// </summary>
        public override void GameInit ()
        {
            base.GameInit();
            // Resetting the phase flags gives the coroutines and ProcessCapture/ProcessKill a
            // fresh round state.
            _hasGameLoaded  = false;
            _hasGameStarted = false;
            _hasGameEnded   = false;

            UIManager.Instance.LoadingComponent.SetTips(GetRandomTips());
            UIManager.Instance.LoadingComponent.SetLoadingImage(MapManager.Instance.CurrentMap.loadingSprite);
            UIManager.Instance.LoadingComponent.SetModeDescription(GameModeManager.Instance.CurrentMode.loadingTitle, GameModeManager.Instance.CurrentMode.loadingDescription);
            UIManager.Instance.OnGameInit();
            // The timer shows the full duration during loading, before GameCoroutine starts
            // counting down.
            UIManager.Instance.TimerComponent.SetTime(GAME_DURATION_IN_SECONDS);
            UIManager.Instance.KillCounterComponent.SetCount(_killCount);

            // Loading runs asynchronously, and the round flow continues from the end of
            // LoadGameCoroutine.
            Timing.RunCoroutine(LoadGameCoroutine());
        }
        
        /// <summary>
        /// Fonction démarrant le compte à rebours avant une partie
        /// </summary>
        public void CountdownStart ()
        {
            UIManager.Instance.OnGameStart();
            // CancelWith ties the countdown to this GameObject; the countdown itself calls
            // GameStart when it reaches zero.
            Timing.RunCoroutine(CountdownCoroutine().CancelWith(gameObject), Segment.LateUpdate);
        }

        /// <summary>
        /// Fonction démarrant la boucle principale d'une partie
        /// </summary>
        public override void GameStart ()
        {
            _hasGameStarted = true;

            // Autorise le mouvement de tous les trou
            foreach (Hole h in _currentHoles)
            {
                // Movement is turned on here, once the countdown has finished.
                h.GetComponent<HoleController>().CanMove = true;
            }
            
            UIManager.Instance.TimerComponent.gameObject.SetActive(true);
            UIManager.Instance.KillCounterComponent.gameObject.SetActive(true);
            UIManager.Instance.RankingComponent.gameObject.SetActive(true);

            // Both loops run in LateUpdate. GameCoroutine ends the round after the duration, and
            // RankingCoroutine stops once _hasGameEnded is set.
            Timing.RunCoroutine(GameCoroutine().CancelWith(gameObject), Segment.LateUpdate);
            Timing.RunCoroutine(RankingCoroutine().CancelWith(gameObject), Segment.LateUpdate);
        }
        
        /// <summary>
        /// Function to be executed at the end of a game
        /// </summary>
        public override void GameEnd ()
        {
            base.GameEnd();
            _hasGameEnded = true;
            
            // On empêche le mouvement de tous les trou
            foreach (Hole h in _currentHoles)
            {
                h.GetComponent<HoleController>().CanMove = false;
            }

            // Sorts by descending points: the comparer is positive when h2 has more points, so
            // holes with 30, 50 and 10 end up ordered 50, 30, 10.
            _currentHoles.Sort((h1, h2) => h2.Points - h1.Points);
            UIManager.Instance.GameOverComponent.SetLeaderboard(_currentHoles);
            
            // Rewards
            int rank = _currentHoles.FindIndex(h => h == _currentHole);
            // rank is the local player's position in the sorted list. Finishing third gives index
            // 2 and 5 stars, and that star count is also passed as the rank XP reward.
            _reward = STAR_REWARD_TABLE[rank];
            RankManager.Instance.AddXpReward(_reward);

            UIManager.Instance.OnGameEnd();
            
            // After sorting, index 0 holds the top scorer, so first place is recorded only when
            // the local player won.
            if (_currentHoles[0].IsLocalPlayer)
            {
                AchievementManager.Instance.SetTemporaryData(AchievementKeys.FirstPlace, 1);
            }
            
            // The best score is stored per game mode and saved only when beaten, so an equal score
            // leaves the saved data untouched.
            if (_currentHole.Points > PlayerData.Instance.GetBestScore(GameModeManager.Instance.CurrentMode.id))
            {
                PlayerData.Instance.SetBestScore(GameModeManager.Instance.CurrentMode.id, _currentHole.Points);
                PlayerData.Instance.SaveData();
            }

            CheckEndGameAchievements();

            DalmevanServiceLocator.Analytics.GameEnd(_currentHole.Points);
            DalmevanServiceLocator.Analytics.LogSkinUsed(_currentHole.CurrentSkinParameters.skinIndex);
            
            if (PlayerData.Instance.Vibrations)
                VibrationUtils.StrongVibrate();
        }
        
        public override void RegisterFallingObject (FallingObject fo)
        {
            FallingObjectBehaviour fob = null;
            
            // Pooled objects get DeactivableFallingObject and other objects get
            // DestroyableFallingObject; either way the behaviour is linked back to this manager
            // and tracked in _currentFallingObjects.
            if (fo.PooledObject)
                fob = fo.gameObject.AddComponent<DeactivableFallingObject>();
            else
                fob = fo.gameObject.AddComponent<DestroyableFallingObject>();

            fob.SetGameManager(this);
            fob.SetFallingObject(fo);
            _currentFallingObjects.Add(fob);
        }
        
        public override void UnregisterFallingObject (FallingObject fo)
        {
            // Looks up the behaviour added by RegisterFallingObject; objects that were never
            // registered have none and are skipped.
            FallingObjectBehaviour fob = fo.GetComponent<FallingObjectBehaviour>();
            if (fob)
                _currentFallingObjects.Remove(fob);
        }
        
        // ---
        // Coroutines
        // ---
        IEnumerator<float> LoadGameCoroutine ()
        {
            string sceneName = MapManager.Instance.CurrentMap.gameScene;
            // Additive loading keeps this manager's scene alive alongside the map scene.
            var asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            while(!asyncLoad.isDone)
            {
                // Scene progress is scaled into the first 80% of the bar, so a progress of 0.5
                // shows 0.4; the bar then jumps to 0.9 and reaches 1 once all holes exist.
                UIManager.Instance.LoadingComponent.UpdateLoading(asyncLoad.progress * .8f);
                yield return Timing.WaitForSeconds(.2f);
            }

            _hasGameLoaded = true;

            UIManager.Instance.LoadingComponent.UpdateLoading(.9f);
            yield return Timing.WaitForSeconds(1);

            _currentMap = FindObjectOfType<Map>();
            // Random quarter turn: Range(0, 4) yields 0 to 3, so the map is rotated by 0, 90, 180
            // or 270.
            _currentMap.Rotate(90 * UnityEngine.Random.Range(0, 4));

            // Instanciation des trous
            List<Transform> spawnPoints = new List<Transform>(_currentMap.GetSpawnPoints(UnityEngine.Random.Range(0, _currentMap.spawnPoints.Length)));
            // The spawn points come from one randomly chosen set and are shuffled. The player
            // takes the first and each bot the next, so the set needs at least seven points.
            spawnPoints.Shuffle_Fisher_Yates();

            int spawnIndex = 0;
            
            // Spawn du joueur
            Hole hole = Instantiate(references.holePrefab, Vector3.zero, Quaternion.identity);
            hole.gameObject.name = "Player Local";
            hole.gameObject.AddComponent<HoleJoystickController>();
            hole.transform.position = spawnPoints[spawnIndex++].position;
            hole.PlayerId = 0;
            hole.IsLocalPlayer = true;
            hole.SetPseudo(PlayerData.Instance.Pseudo);
            hole.SetSkin(SkinManager.Instance.GetSkinWithIndex(App.Instance.currentSkinIndex));
            // The starting level is 2 when App.Instance.enableBigStart is set and 1 otherwise.
            hole.SetLevel(App.Instance.enableBigStart ? 2 : 1);
            hole.SetHoleLayerIndex(6);
            hole.ShowCrown(false);
            hole.SetRank(RankManager.Instance.CachedRank);
            // Only the local player's level changes drive the camera zoom and level-up text in
            // OnHoleLevelUp.
            hole.OnLevelChanged.AddListener(OnHoleLevelUp);
            _currentHole = hole;
            _currentHoles.Add(hole);
            // Player ids double as dictionary keys, 0 for the player and 1 to 6 for the bots;
            // ProcessCapture and ProcessKill use them to find holes.
            _currentHoleDictionary.Add(0, hole);

            CameraManager.Instance.SetTarget(hole.transform);
            TransparencyManager.Instance.SetTarget(hole.transform);

            // Spawn des bots
            List<SkinParameters> botSkins = new List<SkinParameters>(SkinManager.Instance.Skins);
            // Bots may only use skins flagged for bots and never the player's own skin.
            // botSkins[i] is read for six bots, so at least six must remain.
            botSkins.RemoveAll(s => !s.isAvailableForBots || s.skinIndex == App.Instance.currentSkinIndex);
            botSkins.Shuffle_Fisher_Yates();

            string[] names;
            
            if (LocalizationManager.GetLanguage() == "Chinese")
            {
                // In Chinese, the two comma-separated lists are joined with a comma before
                // splitting, so bot names are drawn from the combined pool.
                names = $"{StringDatabase.LIST_NAME},{StringDatabase.LIST_NAME_CHINESE}".Split(',');
            }
            else
            {
                names = StringDatabase.LIST_NAME.Split(',');
            }
            
            for (int i = 0; i < 6; i++)
            {
                hole = Instantiate(references.holePrefab, new Vector3(UnityEngine.Random.Range(-5, 5), 0, UnityEngine.Random.Range(-5, 5)), Quaternion.identity);
                hole.gameObject.name = $"Bot {i}";
                hole.transform.position = spawnPoints[spawnIndex++].position;
                hole.PlayerId = i + 1;
                int rank = 0;
                float randomNumber = UnityEngine.Random.value;
                // When the player's rank is 0, bots draw ranks only from the lower half of the
                // rank list, because integer Range excludes its upper bound (0 to 4 with ten
                // ranks). Otherwise they draw from the whole list.
                if (_currentHole.Rank == 0)
                {
                    rank = UnityEngine.Random.Range(0, RankManager.Instance.references.ranks.Length / 2);
                }
                else
                {   
                   rank = UnityEngine.Random.Range(0, RankManager.Instance.references.ranks.Length);   
                }

                // The bot's rank selects a difficulty pair, and randomNumber picks the first of
                // the pair 70% of the time and the second 30%; ranks below a third of the list get
                // Easy or Hard.
                if (rank < RankManager.Instance.references.ranks.Length / 3)
                {
                    if (randomNumber <= 0.7f)
                        hole.gameObject.AddComponent<BotTimerEasy>();
                    else
                        hole.gameObject.AddComponent<BotTimerHard>();
                }
                else if (rank > RankManager.Instance.references.ranks.Length / 6)
                {
                    if (randomNumber <= 0.7f)
                        hole.gameObject.AddComponent<BotTimerHard>();
                    else
                        hole.gameObject.AddComponent<BotTimerExtreme>();
                }
                else
                {
                    if (randomNumber <= 0.7f)
                        hole.gameObject.AddComponent<BotTimerMedium>();
                    else
                        hole.gameObject.AddComponent<BotTimerHard>();
                }


                hole.SetSkin(botSkins[i]);
                hole.SetLevel(1);
                // Bots get layer indices 0 to 5 by loop index, while the player uses 6.
                hole.SetHoleLayerIndex(i % 6);
                // Names are picked independently, so two bots can share a pseudo.
                hole.SetPseudo(names[UnityEngine.Random.Range(0, names.Length)]);
                hole.ShowCrown(false);
                hole.SetRank(rank);
                _currentHoles.Add(hole);
                _currentHoleDictionary.Add(i + 1, hole);

                // Each bot gets an on-screen indicator anchored to the local player's transform.
                UIManager.Instance.IndicatorsComponent.AddIndicator(_currentHole.transform, hole);
            }
            
            UIManager.Instance.LoadingComponent.UpdateLoading(1f);
            
            yield return Timing.WaitForSeconds(1);

            CountdownStart();
        }

        IEnumerator<float> CountdownCoroutine ()
        {
            // Shows 3, 2, 1 and then 0 at one-second steps before calling GameStart, and hides the
            // display half a second after the round begins.
            int countdown = 3;
            
            UIManager.Instance.CountdownComponent.Show();
            UIManager.Instance.CountdownComponent.SetCountdown(countdown);

            while (countdown > 0)
            {
                yield return Timing.WaitForSeconds(1);

                countdown--;
                UIManager.Instance.CountdownComponent.SetCountdown(countdown);
            }
            
            GameStart();
            
            yield return Timing.WaitForSeconds(.5f);
            UIManager.Instance.CountdownComponent.Hide();
        }
        
        /// <summary>
        /// Coroutine principale s'exécutant en boucle pendant un partie jusqu'à la fin de la partie
        /// </summary>
        IEnumerator<float> GameCoroutine ()
        {
            int gameDuration = GAME_DURATION_IN_SECONDS;
            
            while(gameDuration > 0)
            {
                yield return Timing.WaitForSeconds(1);
                
                gameDuration--;
                UIManager.Instance.TimerComponent.SetTime(gameDuration);

                // Alerts fire at 60, 30 and 10 seconds left and at each of the last five seconds;
                // UIManager sends 5 and below to the final alert.
                if (gameDuration == 60 || gameDuration == 30 || gameDuration == 10 || (gameDuration < 6 && gameDuration > 0))
                    UIManager.Instance.AlertRemainingTime(gameDuration);
            }
            
            // Reached only after the full duration has counted down.
            GameEnd();
        }
        
        public IEnumerator<float> RankingCoroutine ()
        {
            while (_hasGameEnded == false)
            {
                UpdateRanking();
                // The ranking refreshes five times per second.
                yield return Timing.WaitForSeconds(.2f);
            }
        }
        
        // ---

        public override void ProcessCapture (FallingObjectBehaviour fob, int holeId)
        {
            // Captures and kills after the end are ignored, so the final scores and leaderboard
            // stay fixed.
            if (_hasGameEnded)
                return;
            
            // A holeId of -1 marks a capture with no hole, which earns nothing.
            if(holeId == -1)
                return;

            var hole = _currentHoleDictionary[holeId];
            // Points and XP both come from POINTS_PER_SIZE_TABLE; a hole at level 2 passes
            // thresholds 17 and 24.
            hole.AddXp(POINTS_PER_SIZE_TABLE[fob.FallingObject.Points], XP_TABLE[hole.Level], XP_TABLE[hole.Level + 1]);
            hole.AddPoints(POINTS_PER_SIZE_TABLE[fob.FallingObject.Points]);

            // Check achievement
            if (holeId == _currentHole.PlayerId)
            {
                // Only the local player's captures show floating text and feed achievement data;
                // bot captures stop after scoring.
                UIManager.Instance.FloatingTextComponent.ShowText($"+{POINTS_PER_SIZE_TABLE[fob.FallingObject.Points]}");
                AchievementManager.Instance.SetTemporaryData(AchievementKeys.Score, hole.Points);
                AchievementManager.Instance.IncrementTemporaryData(AchievementKeys.EatAnything, 1);

                switch (fob.FallingObject.ObjectType)
                {
                    case FallingObject.FallingObjectType.People:
                        AchievementManager.Instance.IncrementTemporaryData(AchievementKeys.EatPeople, 1);
                        break;
                    
                    case FallingObject.FallingObjectType.Vehicle:
                        AchievementManager.Instance.IncrementTemporaryData(AchievementKeys.EatCar, 1);
                        break;
                    
                    case FallingObject.FallingObjectType.Building:
                        AchievementManager.Instance.IncrementTemporaryData(AchievementKeys.EatBuilding, 1);
                        break;
                    
                    case FallingObject.FallingObjectType.Animal:
                        // Animal captures pass the first two object tags, so animal objects are
                        // expected to carry at least two.
                        CheckAnimalsAchievement(fob.FallingObject.ObjectTags[0], fob.FallingObject.ObjectTags[1]);
                        break;
                }

                // The cop check sits outside the type switch, so it counts for any object type.
                if (fob.FallingObject.HasObjectTag("PEOPLE_COP"))
                {
                    AchievementManager.Instance.IncrementTemporaryData(AchievementKeys.EatCop, 1);
                }
            }
        }

        public override void ProcessKill (int killerHoleId, int victimHoleId)
        {
            if (_hasGameEnded)
                return;
            
            var killerHole = _currentHoleDictionary[killerHoleId];
            var victimHole = _currentHoleDictionary[victimHoleId];

            // The kill reward is five times the victim's level in both points and XP, so killing a
            // level 3 hole gives 15.
            killerHole.AddPoints(5 * victimHole.Level);
            killerHole.AddXp(5 * victimHole.Level, XP_TABLE[killerHole.Level], XP_TABLE[killerHole.Level+1]);
            victimHole.Die(true);

            // Affichage du streak
            if (killerHoleId == _currentHole.PlayerId)
            {
                _killCount++;
                UIManager.Instance.KillCounterComponent.SetCount(_killCount);
                
                // A kill within GAME_KILL_COOLDOWN seconds of the last one extends the streak.
                // Kills at 10s and 13s give a streak of 2, and a third kill at 20s resets it to 1.
                if (Time.time - _lastKillTime <= GAME_KILL_COOLDOWN) {
                    _consecutiveKillCount++;
                }
                else
                {
                    _consecutiveKillCount = 1;
                }

                _lastKillTime = Time.time;
                UIManager.Instance.FloatingTextComponent.ShowKill(victimHole.CurrentSkinParameters.mainColor, _consecutiveKillCount, 5 * victimHole.Level);

                


                // SerialKiller is set once the player reaches seven kills in this round.
                if (_killCount >= 7)
                {
                    AchievementManager.Instance.SetTemporaryData(AchievementKeys.SerialKiller, 1);
                }
                
                AchievementManager.Instance.SetTemporaryData(AchievementKeys.Kills, _killCount);
                AchievementManager.Instance.SetTemporaryData(AchievementKeys.Score, killerHole.Points);
            }

            if (victimHoleId == _currentHole.PlayerId)
            {
                // When the local player is the victim, the death screen gets the killer's name and
                // colour.
                UIManager.Instance.DeathComponent.SetKillerName(killerHole.Pseudo, killerHole.CurrentSkinParameters.mainColor);
            }
        }
        
        /// <summary>
        /// Met à jour le classement en temps réel et la couronne du premier
        /// </summary>
        public void UpdateRanking ()
        {
            // Sorts a copy, so _currentHoles keeps its order during play and is only sorted in
            // GameEnd.
            List<Hole> rankedHoles = new List<Hole>(_currentHoles);
            rankedHoles.Sort((h1, h2) => h2.Points - h1.Points);

            float bestScore = rankedHoles[0].Points;

            // With no points scored yet, the local player is moved to the top of the displayed
            // ranking and no crown is shown; ToArray lets the list be edited inside the loop.
            if (bestScore < 1)
            {
                foreach (Hole h in rankedHoles.ToArray())
                {
                    if (h.IsLocalPlayer)
                    {
                        rankedHoles.Remove(h);
                        rankedHoles.Insert(0, h);
                        break;
                    }
                }

                for (int i = 0; i < _currentHoles.Count; i++)
                {
                    rankedHoles[i].ShowCrown(false);
                }
            }
            else
            {
            
                for(int i = 0; i < _currentHoles.Count; i++)
                {
                    // Otherwise only the top scorer wears the crown.
                    rankedHoles[i].ShowCrown(i == 0);
                }
            }

            UIManager.Instance.RankingComponent.UpdateRanking(rankedHoles);
        }

        public void OnHoleLevelUp(int level)
        {
            // Camera distance scales linearly with level. Level 1 gives ratio 0 and distances 13
            // and 16, level 20 gives ratio 1 and 175 and 130, and level 10 gives about 89.7 and
            // 70.
            float ratio = (level - 1) / 19f;
            CameraManager.Instance.SetDistance(Mathf.Lerp(13, 175, ratio), Mathf.Lerp(16, 130, ratio));

            // Reaching Hole.MAX_LEVEL shows the max variant of the level-up text and counts toward
            // the persistent MaxSize achievement.
            if (level == Hole.MAX_LEVEL)
            {
                UIManager.Instance.FloatingTextComponent.ShowLevelUp(_currentHole.CurrentSkinParameters.mainColor, true);
                AchievementManager.Instance.IncrementPersistentData(AchievementKeys.MaxSize, 1);
            }
            else
            {
                UIManager.Instance.FloatingTextComponent.ShowLevelUp(_currentHole.CurrentSkinParameters.mainColor);
            }
        }

        public int GetStarRewardByRank(int rank)
        {
            // Clamping makes any rank a valid index, so -1 returns 20 and 9 returns 1.
            rank = Mathf.Clamp(rank, 0, STAR_REWARD_TABLE.Length - 1);
            return STAR_REWARD_TABLE[rank];
        }
    }
}
