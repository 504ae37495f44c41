using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using MEC;

namespace hole.battleroyalegame
{
	public class GameManager : BaseGameManager 
	{
		[System.Serializable]
		public class EditorReferences
		{
			public Hole holePrefab;
		}

		public static GameManager InstanceMode = null;

		// For player xp increase and bot spawn 
		private static readonly int[] XP_TABLE = { 0, 10, 17, 24, 31, 38, 45, 52, 59, 66, 73, 80, 87, 94, 101, 108, 115, 122, 129, 136, -1, -1 };
		/// <summary>
		/// Indexed by a falling object's Points value; the entry is the xp and score it gives.
		/// Points above 20 would go out of range.
		/// </summary>
		private static readonly int[] POINTS_PER_SIZE_TABLE = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 23, 28, 30 };

		/// <summary>
		/// Indexed by final rank, clamped to 0..10; for example rank 3 gives 10 stars and any rank
		/// of 10 or more gives 0.
		/// </summary>
		public static readonly int[] STAR_REWARD_TABLE = { 30, 20, 15, 10, 8, 6, 4, 3, 2, 1, 0 };

		// On kill than 5 seconds ago, kill streak reset to 1
		public const float GAME_KILL_COOLDOWN = 5.0f;

		// Editor
		[SerializeField]
		public EditorReferences references = new EditorReferences();

		// Other stuff
		private Map _currentMap = null;

		private float _lastKillTime = 0.0f;

		private int _killCount = 0;
		private int _consecutiveKillCount = 0;

		protected override void Awake()
		{
			base.Awake();

			InstanceMode = this;

			// Avoid wrong initialization: disabled, this manager's Start does not run GameInit
			if(App.Instance == null)
			{
				SceneManager.LoadScene(0);
				enabled = false;
				return;
			}
		}

		void Start()
		{
			GameInit();
		}

		public override void GameInit()
		{
			base.GameInit();

			UIManager.Instance.LoadingComponent.SetTips(GetRandomTips());
			UIManager.Instance.LoadingComponent.SetLoadingImage(MapManager.Instance.CurrentMap.loadingSprite);
			UIManager.Instance.LoadingComponent.SetModeDescription(GameModeManager.Instance.CurrentMode.loadingTitle, GameModeManager.Instance.CurrentMode.loadingDescription);

			// Show the loading panel
			UIManager.Instance.OnGameInit();
			UIManager.Instance.KillCounterComponent.SetCount(_killCount);

			// Wait for the UIManager to hide, load the scene
			Timing.RunCoroutine(LoadGameCoroutine());
		}

		public void CountdownStart()
		{
			UIManager.Instance.OnGameStart();

			// Cancel coroutine if game is end before
			Timing.RunCoroutine(CountdownCoroutine().CancelWith(gameObject), Segment.LateUpdate);
		}

		public override void GameStart()
		{
			_hasGameStarted = true;

			// Enable hole movements for all holes
			foreach(Hole hole in _currentHoles)
			{
				hole.GetComponent<HoleController>().CanMove = true;
			}

			// Show needed stuff
			UIManager.Instance.KillCounterComponent.gameObject.SetActive(true);
			UIManager.Instance.RankingComponent.gameObject.SetActive(true);

			// Players count
			UIManager.Instance.PlayerCounterComponent.gameObject.SetActive(true);
			UIManager.Instance.PlayerCounterComponent.SetCount(_currentHoles.Count);
			
			// Refreshes the ranking every 0.2 s until the game ends.
			Timing.RunCoroutine(RankingCoroutine().CancelWith(gameObject), Segment.LateUpdate);
		}

		public override void GameEnd()
		{
			base.GameEnd();

			_hasGameEnded = true;

			// Let the tutorial disappear
			UIManager.Instance.OnGameEnd();
			CheckEndGameAchievements();

			DalmevanServiceLocator.Analytics.GameEnd(_currentHole.Points);
            DalmevanServiceLocator.Analytics.LogSkinUsed(_currentHole.CurrentSkinParameters.skinIndex);

			if(PlayerData.Instance.Vibrations)
			{
				VibrationUtils.StrongVibrate();
			}
		}


		public override void RegisterFallingObject(FallingObject fo)
		{
			// Added behaviour depends if the fallingobject is specified pooled or not
			FallingObjectBehaviour fob = null;
			if(fo.PooledObject)
			{
				fob = fo.gameObject.AddComponent<DeactivableFallingObject>();
			}
			else
			{
				fob = fo.gameObject.AddComponent<RespawnableFallingObject>();
			}

			fob.SetGameManager(this);
			fob.SetFallingObject(fo);

			_currentFallingObjects.Add(fob);
		}

		public override void UnregisterFallingObject(FallingObject fo)
		{
			FallingObjectBehaviour fob = fo.GetComponent<FallingObjectBehaviour>();
			if(fob) _currentFallingObjects.Remove(fob);
		}

		private IEnumerator<float> LoadGameCoroutine()
		{
			string sceneName = MapManager.Instance.CurrentMap.gameScene;
			AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			// Scene loading fills only the first 80% of the bar; the rest is used for spawning.
			while(!async.isDone)
			{
				UIManager.Instance.LoadingComponent.UpdateLoading(0.8f * async.progress);
				yield return Timing.WaitForSeconds(0.2f);
			}

			_hasGameLoaded = true;

			// Let the player see loading completed
			UIManager.Instance.LoadingComponent.UpdateLoading(0.9f);
			yield return Timing.WaitForSeconds(1f);
			
			// Spawn holes at random spawn locations
			_currentMap = GameObject.FindObjectOfType<Map>();

			// Change map zone
			_currentMap.Rotate(90 * Random.Range(0, 4));

			// Needs at least 20 spawn points, one for the player and one for each of 19 bots.
			List<Transform> spawnPoints = new List<Transform>(_currentMap.GetSpawnPoints(Random.Range(0, _currentMap.spawnPoints.Length)));
			spawnPoints.Shuffle_Fisher_Yates();

			int spawnIndex = 0;
			Hole h = null;

			// Local player
			h = GameObject.Instantiate<Hole>(references.holePrefab, Vector3.zero, Quaternion.identity);
			h.gameObject.name = "Player Local";

			// Controller
			h.gameObject.AddComponent<HoleJoystickController>();

			// Spawn point
			h.transform.position = spawnPoints[spawnIndex++].position;

			h.PlayerId = 0;
			h.IsLocalPlayer = true;
			h.SetPseudo(PlayerData.Instance.Pseudo);
			h.SetRank(RankManager.Instance.CachedRank);
			h.SetSkin(SkinManager.Instance.GetSkinWithIndex(App.Instance.currentSkinIndex));
			// Big start puts the player at level 2 instead of 1.
			h.SetLevel(App.Instance.enableBigStart ? 2 : 1);
			h.SetHoleLayerIndex(6);
			h.ShowCrown(false);

			h.OnLevelChanged.AddListener(OnHoleLevelUp);

			// Store for future use (getter)
			_currentHole = h;

			// Manage holes and playerId
			_currentHoles.Add(h);
			_currentHoleDictionary.Add(0, h);

			// Set the camera to follow the player
			CameraManager.Instance.SetTarget(h.transform);

			// Set the transparency manager to follow the player
			TransparencyManager.Instance.SetTarget(h.transform);

			// Shuffle bot skins
			List<SkinParameters> botSkins = new List<SkinParameters>(SkinManager.Instance.Skins);
			// Bots never share the player's skin or use a skin blocked for bots; at least 19 skins
			// must remain for botSkins[i].
			botSkins.RemoveAll(s => !s.isAvailableForBots || s.skinIndex == App.Instance.currentSkinIndex);
			botSkins.Shuffle_Fisher_Yates();

			// Get game name
			string[] names;
			if (LocalizationManager.GetLanguage() == "Chinese")
			{
				// Chinese players get the Chinese names added to the default list.
				names = string.Format("{0},{1}", StringDatabase.LIST_NAME, StringDatabase.LIST_NAME_CHINESE).Split(',');
			}
			else {
				names = StringDatabase.LIST_NAME.Split(',');
			}

			// The bots of an earlier round chase no one any more.
			BotBattleRoyale.nbTargetPlayer = 0;

			// Bots use ids 1 to 19; id 0 is the local player, and the dictionary depends on these
			// ids being unique.
			for(int i = 0; i < 19; i++)
			{
				float chance = Random.value;

				int level = 1;

				int rank = 0;

				// An unranked player only meets bots from the lower half of the ranks.
				if(_currentHole.Rank == 0)
				{
					rank = Random.Range(0, RankManager.Instance.references.ranks.Length / 2);
				}
				else
				{
					rank = Random.Range(0, RankManager.Instance.references.ranks.Length);
				}
    
				h = GameObject.Instantiate<Hole>(references.holePrefab, new Vector3(Random.Range(-5, 5), 0f, Random.Range(-5, 5)), Quaternion.identity);
				h.gameObject.name = string.Format("Bot {0}", i);

				// Spawn point
				h.transform.position = spawnPoints[spawnIndex++].position;

				// Id and AI
				h.PlayerId = i + 1;
				h.gameObject.AddComponent<BotBattleRoyale>();

				// Skin, level and other
				h.SetSkin(botSkins[i]);
				h.SetLevel(level);
				// Layer index cycles 0 to 5 over the bots; the player uses 6.
				h.SetHoleLayerIndex(i % 6);
				h.SetPseudo(names[Random.Range(0, names.Length)]);
				h.SetRank(rank);
				h.ShowCrown(false);

				// Manage holes and playerId
				_currentHoles.Add(h);
				_currentHoleDictionary.Add(i + 1, h);

				// Indicators
				UIManager.Instance.IndicatorsComponent.AddIndicator(_currentHole.transform, h);
			}

			UIManager.Instance.LoadingComponent.UpdateLoading(1f);

			yield return Timing.WaitForSeconds(1f);

			// Justt wait for loading done
			CountdownStart();
		}

		private IEnumerator<float> CountdownCoroutine()
		{
			int countdown = 3;
			UIManager.Instance.CountdownComponent.Show();
			UIManager.Instance.CountdownComponent.SetCountdown(countdown);
			// Shows 3, 2, 1, then 0, one second apart, before the game starts.
			while(countdown > 0)
			{
				yield return Timing.WaitForSeconds(1.0f);

				countdown--;
				UIManager.Instance.CountdownComponent.SetCountdown(countdown);
			}

			GameStart();

			// Leaves the final count on screen for half a second after play begins.
			yield return Timing.WaitForSeconds(0.5f);

			UIManager.Instance.CountdownComponent.Hide();
		}

		public IEnumerator<float> RankingCoroutine()
		{
			while(!_hasGameEnded)
			{
				UpdateRanking();
				yield return Timing.WaitForSeconds(0.2f);
			}
		}

		public override void ProcessCapture(FallingObjectBehaviour fob, int holeId)
		{
			if(_hasGameEnded) return;

			// Check if hole id is relevant
			if(holeId == -1) return;

			Hole hole = _currentHoleDictionary[holeId];
			int levelBefore = hole.Level;

			// Xp bounds are the current and next level thresholds, so the level must stay below 21
			// to keep Level + 1 inside XP_TABLE.
			hole.AddXp(POINTS_PER_SIZE_TABLE[fob.FallingObject.Points], XP_TABLE[hole.Level], XP_TABLE[hole.Level + 1]);
			hole.AddPoints(POINTS_PER_SIZE_TABLE[fob.FallingObject.Points]);

			// Show floating text for the player mostly
			if(holeId == _currentHole.PlayerId)
			{
				UIManager.Instance.FloatingTextComponent.ShowText(string.Format("+{0}", POINTS_PER_SIZE_TABLE[fob.FallingObject.Points]));
				switch(fob.FallingObject.ObjectType)
				{
					case FallingObject.FallingObjectType.Animal:
						CheckAnimalsAchievement(fob.FallingObject.ObjectTags[0], fob.FallingObject.ObjectTags[1]);
						break;
				}
			}

			// Game over condition check is level has changed
			if(levelBefore != hole.Level)
			{
				// Game over is only checked when the level changes, since only a level-up can make
				// every hole level 20.
				CheckGameOver();
			}
		}

		public override void ProcessKill(int killerHoleId, int victimHoleId)
		{
			if(_hasGameEnded) return;

			// Get local instances of holes
            Hole killerHole = _currentHoleDictionary[killerHoleId];
			Hole victimHole = _currentHoleDictionary[victimHoleId];

			// If local player is killer, increment kill count
			if(killerHoleId == _currentHole.PlayerId)
			{
				// The counter shows the match's total kills.
				_killCount++;
				UIManager.Instance.KillCounterComponent.SetCount(_killCount);

				// A kill within 5 s of the last one extends the streak; otherwise the streak
				// restarts at 1. For example, kills at 2 s and 6 s make a streak of 2.
				if(Time.time - _lastKillTime <= GAME_KILL_COOLDOWN)
				{
					_consecutiveKillCount++;
				}
				else
				{
					// Reset
					_consecutiveKillCount = 1;
				}

				_lastKillTime = Time.time;

                UIManager.Instance.FloatingTextComponent.ShowKill(victimHole.CurrentSkinParameters.mainColor, _consecutiveKillCount, 5 * victimHole.Level);
			}

			// Checked someone has kill you
			if(victimHoleId == _currentHole.PlayerId)
			{
				UIManager.Instance.GameOverComponent.SetKiller(killerHole);
			}

			// Points and xp for a kill are 5 times the victim's level; a level 4 victim gives 20.
			killerHole.AddPoints(5 * victimHole.Level);
			killerHole.AddXp(5 * victimHole.Level, XP_TABLE[killerHole.Level], XP_TABLE[killerHole.Level + 1]);

			// Stop bot movement to avoid infine waiting loops while rbody is kinematic
			victimHole.GetComponent<HoleController>().CanMove = false;

			// Kill the hole with VFX and SFX
			victimHole.Die(false);
            // The victim leaves _currentHoles after Die, so counts and the ranking exclude it.
            _currentHoles.Remove(victimHole);

			// Update player counter
			UIManager.Instance.PlayerCounterComponent.SetCount(_currentHoles.Count);

			// Check actual condition
			CheckGameOver();
		}

		private void CheckGameOver()
		{
			bool foundLocalHole = false;
			foreach(Hole hole in _currentHoles)
			{
				if(hole.IsLocalPlayer)
				{
					foundLocalHole = true;
					break;
				}
			}

			// Player died, sadly
			if(foundLocalHole == false)
			{
				UIManager.Instance.GameOverComponent.SetVictory(false);
				// The remaining count is the player's rank; for example 3 holes left gives rank 3
				// and 10 stars.
				UIManager.Instance.GameOverComponent.SetRank(_currentHoles.Count);

				_reward = STAR_REWARD_TABLE[Mathf.Clamp(_currentHoles.Count, 0, STAR_REWARD_TABLE.Length - 1)];
				RankManager.Instance.AddXpReward(_reward);

				GameEnd();
				return;
			}

			// Player has won
			if(foundLocalHole == true && _currentHoles.Count == 1)
			{
				UIManager.Instance.GameOverComponent.SetKiller(null);
				UIManager.Instance.GameOverComponent.SetVictory(true);
				UIManager.Instance.GameOverComponent.SetRank(0);

				_reward = STAR_REWARD_TABLE[0];
				RankManager.Instance.AddXpReward(_reward);

				GameEnd();
				return;
			}

			// Player has won by completing game objectives
			bool has20 = true;
			// Also a win once every remaining hole has reached level 20.
			foreach(Hole hole in _currentHoles)
			{
				if(hole.Level < Hole.MAX_LEVEL)
				{
					has20 = false;
					break;
				}
			}

			if(has20)
			{
				UIManager.Instance.GameOverComponent.SetKiller(null);
				UIManager.Instance.GameOverComponent.SetVictory(true);
				UIManager.Instance.GameOverComponent.SetRank(0);

				_reward = STAR_REWARD_TABLE[0];
				RankManager.Instance.AddXpReward(_reward);

				GameEnd();
				return;
			}
		}

		public void UpdateRanking()
		{
			List<Hole> temp = new List<Hole>(_currentHoles);
			temp.Sort((h1, h2) => {
				// Level outweighs points by a factor of 10000, so points only break ties within a
				// level.
				return (h2.Level - h1.Level) * 10000 + (h2.Points - h1.Points);
			});

			// Select crowned bot or local player
			float score = temp[0].Points;
			// Before anyone scores, the local player is shown on top and nobody gets a crown.
			if(score < 1.0f)
			{
				// Show local player instead
				foreach(Hole hole in temp.ToArray())
				{
					if(hole.IsLocalPlayer)
					{
						temp.Remove(hole);
						temp.Insert(0, hole);
						break;
					}
				}

				//...and remove crown from everyone
				for(int i = 0; i < _currentHoles.Count; i++)
					temp[i].ShowCrown(false);
			}
			else
			{
				for(int i = 0; i < _currentHoles.Count; i++)
					temp[i].ShowCrown(i == 0);
			}

			UIManager.Instance.RankingComponent.UpdateRanking(temp);
		}

		public void OnHoleLevelUp(int level)
		{
			// Change camera focus
			float normalizedLevel = (level - 1) / 19.0f;
			CameraManager.Instance.SetDistance(Mathf.Lerp(13f, 175f, normalizedLevel), Mathf.Lerp(16f, 130f, normalizedLevel));

            // FX
			UIManager.Instance.FloatingTextComponent.ShowLevelUp(_currentHole.CurrentSkinParameters.mainColor, level == Hole.MAX_LEVEL);
        }

		// Getter for rewards
		public int GetStarRewardByRank(int rank)
		{
			// Out-of-range ranks clamp to the table ends, so a negative rank gives 30 and a large
			// one gives 0.
			rank = Mathf.Clamp(rank, 0, STAR_REWARD_TABLE.Length - 1);
			return STAR_REWARD_TABLE[rank];
		}
	}
}
