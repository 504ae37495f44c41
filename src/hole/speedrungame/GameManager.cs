using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace hole.speedrungame
{
    public class GameManager : BaseGameManager
    {
        [Serializable]
        public class EditorReferences
        {
            public Hole holePrefab;
        }
        
        public static GameManager    InstanceMode = null;
        public const int GAME_DURATION_IN_SECONDS = 120;    // Durée d'une partie en secondes
        private static readonly int[] XP_TABLE = {0,10,17,24,31,38,45,52,59,66,73,80,87,94,101,108,115,122,129,136,-1,-1};    // XP nécessaires pour atteindre le level index
        private static readonly int[] POINTS_PER_SIZE_TABLE = {0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 23, 28, 30};   // Points gagnés lorsqu'on mange quelque chose de taille size
        public static readonly float[] STAR_REWARD_THRESHOLD_TABLE = { 0f, .2f, .5f, .7f, .8f, .9f, .95f, .99f };   // Part de la carte à dépasser pour chaque palier
        public static readonly int[] STAR_REWARD_TABLE = { 1, 1, 2, 2, 5, 10, 15, 20 };    // Reward en étoiles selon le palier atteint
        
        private Map  _currentMap;

        // Share of the map: falling objects present once the map is loaded, and those the player swallowed
        private int _fallingObjectCount = 0;
        private int _capturedCount = 0;
        
        /// <summary>
        /// Références éditeur.
        /// </summary>
        [SerializeField]
        public EditorReferences references = new();
        
        /// <summary>
        /// Swallowed share of the map, from 0 to 1 (objects that registered later do not raise it above 1).
        /// </summary>
        public float Score => (float) Mathf.Min(_capturedCount, _fallingObjectCount) / Mathf.Max(1, _fallingObjectCount);
        
        /// <summary>
        /// Swallowed share in percent, rounded to two decimals as the end screen shows it
        /// ("{0:0.00}" rounds the float's 7 digits half away from zero): 2 of 3 objects gives 66.67.
        /// </summary>
        public float ScorePercent => (float) Math.Round((decimal) (Score * 100), 2, MidpointRounding.AwayFromZero);
        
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

            UIManager.Instance.LoadingComponent.SetTips(GetRandomTips());
            UIManager.Instance.LoadingComponent.SetLoadingImage(MapManager.Instance.CurrentMap.loadingSprite);
            UIManager.Instance.LoadingComponent.SetModeDescription(GameModeManager.Instance.CurrentMode.loadingTitle, GameModeManager.Instance.CurrentMode.loadingDescription);
            UIManager.Instance.OnGameInit();
            UIManager.Instance.TimerComponent.SetTime(GAME_DURATION_IN_SECONDS);

            Timing.RunCoroutine(LoadGameCoroutine());
        }
        
        /// <summary>
        /// Fonction démarrant le compte à rebours avant une partie
        /// </summary>
        public void CountdownStart ()
        {
            UIManager.Instance.OnGameStart();
            Timing.RunCoroutine(CountdownCoroutine().CancelWith(gameObject), Segment.LateUpdate);
        }

        /// <summary>
        /// Fonction démarrant la boucle principale d'une partie
        /// </summary>
        public override void GameStart ()
        {
            _hasGameStarted = true;
            _currentHole.GetComponent<HoleController>().CanMove = true;
            
            UIManager.Instance.TimerComponent.gameObject.SetActive(true);
            UIManager.Instance.ProgressionComponent.gameObject.SetActive(true);

            Timing.RunCoroutine(GameCoroutine().CancelWith(gameObject), Segment.LateUpdate);
        }
        
        /// <summary>
        /// Ends the round at time out, or earlier once nothing is left to swallow; runs once.
        /// </summary>
        public override void GameEnd ()
        {
            if (_hasGameEnded)
                return;
            
            base.GameEnd();
            _hasGameEnded = true;
            _currentHole.GetComponent<HoleController>().CanMove = false;

            // Rewards: the highest threshold the share has passed
            _reward = GetStarRewardByScore(Score);
            RankManager.Instance.AddXpReward(_reward);

            // The reward is set before the screen shows, since Show offers the rewarded video by it.
            UIManager.Instance.GameOverComponent.SetColor(_currentHole.CurrentSkinParameters.mainColor);
            UIManager.Instance.GameOverComponent.SetScore(Score);
            UIManager.Instance.OnGameEnd();
            
            // The best share is kept in percent, as the progression bar shows it.
            if (ScorePercent > PlayerData.Instance.GetBestScore(GameModeManager.Instance.CurrentMode.id))
            {
                PlayerData.Instance.SetBestScore(GameModeManager.Instance.CurrentMode.id, ScorePercent);
                PlayerData.Instance.SaveData();
            }

            CheckEndGameAchievements();
            
            if (PlayerData.Instance.Vibrations)
                VibrationUtils.StrongVibrate();
        }
        
        public override void RegisterFallingObject (FallingObject fo)
        {
            FallingObjectBehaviour fob = null;
            
            // Nothing respawns in a speed run: pooled objects are deactivated, the others destroyed.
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
            var asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            while(!asyncLoad.isDone)
            {
                UIManager.Instance.LoadingComponent.UpdateLoading(asyncLoad.progress * .8f);
                yield return Timing.WaitForSeconds(.2f);
            }

            _hasGameLoaded = true;

            UIManager.Instance.LoadingComponent.UpdateLoading(.9f);
            yield return Timing.WaitForSeconds(1);

            _currentMap = FindObjectOfType<Map>();
            _currentMap.Rotate(90 * UnityEngine.Random.Range(0, 4));

            // The map's falling objects have registered by now; they make the whole of the share.
            _fallingObjectCount = _currentFallingObjects.Count;

            // Spawn du joueur, seul sur la carte
            List<Transform> spawnPoints = new List<Transform>(_currentMap.GetSpawnPoints(UnityEngine.Random.Range(0, _currentMap.spawnPoints.Length)));
            
            Hole hole = Instantiate(references.holePrefab, Vector3.zero, Quaternion.identity);
            hole.gameObject.name = "Player Local";
            hole.gameObject.AddComponent<HoleJoystickController>();
            hole.transform.position = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)].position;
            hole.PlayerId = 0;
            hole.IsLocalPlayer = true;
            hole.SetPseudo(PlayerData.Instance.Pseudo);
            hole.SetSkin(SkinManager.Instance.GetSkinWithIndex(App.Instance.currentSkinIndex));
            hole.SetLevel(App.Instance.enableBigStart ? 2 : 1);
            hole.SetHoleLayerIndex(6);
            hole.ShowCrown(false);
            hole.SetRank(RankManager.Instance.CachedRank);
            hole.OnLevelChanged.AddListener(OnHoleLevelUp);
            _currentHole = hole;
            _currentHoles.Add(hole);
            _currentHoleDictionary.Add(0, hole);

            CameraManager.Instance.SetTarget(hole.transform);
            TransparencyManager.Instance.SetTarget(hole.transform);

            UIManager.Instance.ProgressionComponent.SetColor(hole.CurrentSkinParameters.mainColor);
            UIManager.Instance.ProgressionComponent.SetBest(PlayerData.Instance.GetBestScore(GameModeManager.Instance.CurrentMode.id));
            UIManager.Instance.ProgressionComponent.SetProgression(_capturedCount, Mathf.Max(1, _fallingObjectCount));
            
            UIManager.Instance.LoadingComponent.UpdateLoading(1f);
            
            yield return Timing.WaitForSeconds(1);

            CountdownStart();
        }

        IEnumerator<float> CountdownCoroutine ()
        {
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
            
            // The loop also stops when the map has been emptied before time out.
            while(gameDuration > 0 && !_hasGameEnded)
            {
                yield return Timing.WaitForSeconds(1);
                
                gameDuration--;
                UIManager.Instance.TimerComponent.SetTime(gameDuration);

                if (gameDuration == 60 || gameDuration == 30 || gameDuration == 10 || (gameDuration < 6 && gameDuration > 0))
                    UIManager.Instance.AlertRemainingTime(gameDuration);
            }
            
            GameEnd();
        }
        
        // ---

        public override void ProcessCapture (FallingObjectBehaviour fob, int holeId)
        {
            if (_hasGameEnded)
                return;
            
            // Only the player's captures count; an object lost without a hole (-1) simply leaves the map.
            if (holeId == _currentHole.PlayerId)
            {
                var hole = _currentHole;
                hole.AddXp(POINTS_PER_SIZE_TABLE[fob.FallingObject.Points], XP_TABLE[hole.Level], XP_TABLE[hole.Level + 1]);
                hole.AddPoints(POINTS_PER_SIZE_TABLE[fob.FallingObject.Points]);

                _capturedCount++;
                UIManager.Instance.ProgressionComponent.SetProgression(Mathf.Min(_capturedCount, _fallingObjectCount), Mathf.Max(1, _fallingObjectCount));
                UIManager.Instance.FloatingTextComponent.ShowText($"+{POINTS_PER_SIZE_TABLE[fob.FallingObject.Points]}");

                // Check achievement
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
                        CheckAnimalsAchievement(fob.FallingObject.ObjectTags[0], fob.FallingObject.ObjectTags[1]);
                        break;
                }

                if (fob.FallingObject.HasObjectTag("PEOPLE_COP"))
                {
                    AchievementManager.Instance.IncrementTemporaryData(AchievementKeys.EatCop, 1);
                }
            }

            // Nothing left to swallow: the round ends before time out.
            if (_hasGameStarted && !HasFallingObjectLeft())
                GameEnd();
        }

        /// <summary>
        /// The player is alone on the map, so no hole can kill another.
        /// </summary>
        public override void ProcessKill (int killerHoleId, int victimHoleId)
        {
        }
        
        private bool HasFallingObjectLeft ()
        {
            foreach (FallingObjectBehaviour fob in _currentFallingObjects)
            {
                if (fob && !fob.IsDestroyed)
                    return true;
            }

            return false;
        }

        public void OnHoleLevelUp(int level)
        {
            // Same camera distances as the Timer mode: level 1 to 20 maps onto 13..175 and 16..130.
            float ratio = (level - 1) / 19f;
            CameraManager.Instance.SetDistance(Mathf.Lerp(13, 175, ratio), Mathf.Lerp(16, 130, ratio));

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

        /// <summary>
        /// Reward of the highest threshold the share is above, as the end screen lights them:
        /// 0 gives nothing, 0.5 gives the .2 reward, 0.51 the .5 reward.
        /// </summary>
        public static int GetStarRewardByScore(float score)
        {
            int reward = 0;
            
            for (int i = 0; i < STAR_REWARD_THRESHOLD_TABLE.Length; i++)
            {
                if (score > STAR_REWARD_THRESHOLD_TABLE[i])
                    reward = STAR_REWARD_TABLE[i];
            }

            return reward;
        }
    }
}
