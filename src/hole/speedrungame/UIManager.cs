using System;
using UnityEngine;

namespace hole.speedrungame
{
    public class UIManager : BaseUIManager
    {
        [Serializable]
        public class EditorReferences
        {
            [Header("Game")]
            public GameObject gameGameObject;
            public UITutorial tutorial;
            public UICountdown countdown;
            public UITimer timer;
            public UIProgressionSpeedRun progression;
            public UIFloatingText floatingText;
            public UIRemainingTime remainingTimeAlert;
            public UITimer finalRemainingTimeAlert;
            
            [Header("GameOver")]
            public GameObject gameOverGameObject;
            public UIGameOverSpeedRun gameOver;
            
            [Header("Loading")]
            public UILoading loading;
        }
        
        public static UIManager Instance = null;
        
        public UICountdown CountdownComponent => references.countdown;
        public UITimer TimerComponent => references.timer;
        public UIProgressionSpeedRun ProgressionComponent => references.progression;
        public UIFloatingText FloatingTextComponent => references.floatingText;

        public UIGameOverSpeedRun GameOverComponent => references.gameOver;
        
        public UILoading LoadingComponent => references.loading;

        /// <summary>
        /// Références éditeur.
        /// </summary>
        [SerializeField]
        public EditorReferences references = new();

        private void Awake ()
        {
            // Must run before GameManager.Start, which reads Instance.
            Instance = this;
        }

        public void OnGameInit ()
        {
            // All in-game panels start hidden. The timer and the progression bar are shown again
            // by GameStart, and the game root is shown by OnGameStart.
            references.gameGameObject.SetActive(false);
            references.gameOverGameObject.SetActive(false);
            references.loading.Show();
            references.remainingTimeAlert.gameObject.SetActive(false);
            references.finalRemainingTimeAlert.gameObject.SetActive(false);
            references.tutorial.gameObject.SetActive(false);
            TimerComponent.gameObject.SetActive(false);
            ProgressionComponent.gameObject.SetActive(false);
        }
        
        public void OnGameStart ()
        {
            references.gameGameObject.SetActive(true);
            references.loading.Hide();
            references.tutorial.Show();
        }
        
        /// <summary>
        /// The game root is hidden before the game over screen is shown; GameManager sets the
        /// score and colour of the screen first.
        /// </summary>
        public void OnGameEnd ()
        {
            references.gameGameObject.SetActive(false);
            references.gameOverGameObject.SetActive(true);
            references.gameOver.Show();
        }

        public void AlertRemainingTime (int second)
        {
            // Above 5 seconds, the transient alert is used. From 5 down to 1, the final countdown
            // display stays on, updated each second.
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
