/*
 * Holds the inspector references to the round's UI panels and switches them for each phase of a
 * round. GameManager drives it through the static Instance set in Awake. OnGameInit hides the
 * game, game-over, alert, tutorial and HUD panels and shows loading, OnGameStart reveals the game
 * root and tutorial and hides loading, and OnGameEnd swaps the game root for the game-over panel.
 * Read-only properties expose the individual components, so callers can update timers, counters
 * and texts directly.
 */
using System;
using UnityEngine;

namespace hole.defaultgame
{
    public class UIManager : BaseUIManager
    {
        [Serializable]
        public class EditorReferences
        {
            [Header("Game")]
            public GameObject gameGameObject;
            public UIDeath death;
            public UITutorial tutorial;
            public UICountdown countdown;
            public UIRealTimeRanking ranking;
            public UITimer timer;
            public UICounter killCounter;
            public UIIndicatorManager indicators;
            public UIFloatingText floatingText;
            public UIRemainingTime remainingTimeAlert;
            public UITimer finalRemainingTimeAlert;
            
            [Header("GameOver")]
            public GameObject gameOverGameObject;
            public UIGameOverTimer gameOver;
            
            [Header("Loading")]
            public UILoading loading;
        }
        
        /// <summary>
        /// Assigned in Awake and read by GameManager from GameInit onward.
        /// </summary>
        public static UIManager Instance = null;
        
        public UIDeath DeathComponent => references.death;
        public UICountdown CountdownComponent => references.countdown;
        public UIRealTimeRanking RankingComponent => references.ranking;
        public UITimer TimerComponent => references.timer;
        public UICounter KillCounterComponent => references.killCounter;
        public UIIndicatorManager IndicatorsComponent => references.indicators;
        public UIFloatingText FloatingTextComponent => references.floatingText;

        public UIGameOverTimer GameOverComponent => references.gameOver;
        
        public UILoading LoadingComponent => references.loading;

        /// <summary>
        /// Références éditeur.
        /// </summary>
        [SerializeField]
        public EditorReferences references = new();

        private void Awake ()
        {
            Instance = this;
        }

        public void OnGameInit ()
        {
            references.gameGameObject.SetActive(false);
            references.gameOverGameObject.SetActive(false);
            references.loading.Show();
            references.remainingTimeAlert.gameObject.SetActive(false);
            references.finalRemainingTimeAlert.gameObject.SetActive(false);
            references.tutorial.gameObject.SetActive(false);
            DeathComponent.gameObject.SetActive(false);
            RankingComponent.gameObject.SetActive(false);
            // The timer, kill counter and ranking stay hidden until GameManager.GameStart turns
            // them on after the countdown.
            TimerComponent.gameObject.SetActive(false);
            KillCounterComponent.gameObject.SetActive(false);
        }
        
        public void OnGameStart ()
        {
            references.gameGameObject.SetActive(true);
            references.loading.Hide();
            // The tutorial appears when the countdown starts, together with the game root.
            references.tutorial.Show();
        }
        
        public void OnGameEnd ()
        {
            references.gameGameObject.SetActive(false);
            references.gameOverGameObject.SetActive(true);
            // The game-over panel is shown after GameManager has already filled its leaderboard.
            references.gameOver.Show();
        }

        public void AlertRemainingTime (int second)
        {
            // Times above 5 use the regular alert. Times of 5 and below enable the final alert and
            // show the number there, so 3 goes to finalRemainingTimeAlert.
            if (second > 5)
                references.remainingTimeAlert.ShowRemainingTime(second);
            else
            {
                references.finalRemainingTimeAlert.gameObject.SetActive(true);
                references.finalRemainingTimeAlert.SetTime(second);
            }
        }
    }
}
