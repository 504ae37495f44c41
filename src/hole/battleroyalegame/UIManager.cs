/*
 * Switches the battle royale screen between the loading, play and game-over phases for
 * GameManager. GameManager calls OnGameInit when a game initializes, OnGameStart when the
 * countdown begins and OnGameEnd when the game ends. The properties hand out the inspector
 * references so callers reach each widget through the static Instance.
 */
using UnityEngine;

namespace hole.battleroyalegame
{
    public class UIManager : BaseUIManager
	{
		[System.Serializable]
		public class EditorReferences
		{
			[Header("Game")]
			public GameObject gameGameObject;
			public UITutorial tutorial = null;
			public UICountdown countdown = null;
			public UIRealTimeRanking ranking = null;
			public UICounter playerCounter;
			public UICounter killCounter;
			public UIIndicatorManager indicators;
			public UIFloatingText floatingText;

			[Header("GameOver")]
			public GameObject gameOverGameObject;
			public UIGameOverBattleRoyale gameOver;

			[Header("Loading")]
			public UILoading loading;
        };

		/// <summary>
		/// Set in Awake, so each new instance replaces the previous one. GameManager's GameInit
		/// reads it from Start.
		/// </summary>
		public static UIManager Instance = null;

		[SerializeField]
		public EditorReferences references = new EditorReferences();

		#region components
		public UICountdown CountdownComponent { get { return references.countdown; } }
		public UIRealTimeRanking RankingComponent { get { return references.ranking; } }
		public UICounter PlayerCounterComponent { get { return references.playerCounter;} }
		public UICounter KillCounterComponent { get { return references.killCounter;} }
		public UIIndicatorManager IndicatorsComponent {get {return references.indicators; } }
		public UIFloatingText FloatingTextComponent {get { return references.floatingText; } }
		public UIGameOverBattleRoyale GameOverComponent { get { return references.gameOver; } }
		public UILoading LoadingComponent { get { return references.loading; } }
		#endregion

		void Awake()
		{
			Instance = this;
		}

		public void OnGameInit()
		{
            references.gameGameObject.SetActive(false);
			references.gameOverGameObject.SetActive(false);

			// Show the loading
			references.loading.Show();

			// Hide everything else here
			references.tutorial.gameObject.SetActive(false);
			// These stay hidden through the countdown, and GameManager.GameStart reactivates them
			// once the countdown reaches zero.
			RankingComponent.gameObject.SetActive(false);
			KillCounterComponent.gameObject.SetActive(false);
			PlayerCounterComponent.gameObject.SetActive(false);
		}

		public void OnGameStart()
		{
			// Only the game root is activated here, and the tutorial shows while the countdown
			// coroutine runs.
			references.gameGameObject.SetActive(true);

			// Hide the loading
			references.loading.Hide();

			references.tutorial.Show();
		}

		public void OnGameEnd()
		{
			references.gameGameObject.SetActive(false);
			references.gameOverGameObject.SetActive(true);
			references.gameOver.Show();
		}
	}
}
