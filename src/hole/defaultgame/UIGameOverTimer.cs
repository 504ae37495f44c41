/*
 * Game-over screen. SetLeaderboard fills rank rows with points, names, skin colors, star rewards
 * and a highlight for the local player. Show plays the entry animation: the title slides, the
 * background fades in, the rows fade in one after another, and then the continue group appears,
 * becoming interactable only when its fade completes. It shows the rewarded-video continue button
 * when an ad is available and the reward exceeds 1.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using hole.defaultgame;
using UnityEngine;
using UnityEngine.UI;

# pragma warning disable 0649

namespace hole.defaultgame
{
    public class UIGameOverTimer : MonoBehaviour
    {
        [Serializable]
        public class GameOverRank
        {
            public CanvasGroup canvasGroup;
            public Text scoreText;
            public Text pseudoText;
            public Text starText;
            public GameObject localPlayerBackground;
        }

        public Text title;
        public Image background;
        public GameOverRank[] ranks;

        [Header("Continue")]
        public CanvasGroup continueGroup;
        public GameObject continueNormalObject;
        public GameObject continueRVObject;

        public void Show()
        {
            gameObject.SetActive(true);
            
            // Start values are reset on each call so the tweens below replay from the same state.
            title.rectTransform.anchoredPosition = new Vector2(0, 130);
            background.color = new Color(0, 0, 0, 0);
            
            foreach (var rank in ranks)
            {
                rank.canvasGroup.alpha = 0;
            }

            title.rectTransform.DOAnchorPosY(210, 0.3f).SetDelay(0.5f);
            background.DOFade(0.6f, 0.3f).SetDelay(0.8f);

            // Example with three rows: they fade in at 1.3, 1.4 and 1.5 s, endDelay reaches 1.6,
            // and the continue group starts fading at 2.1 s.
            var endDelay = 1.3f;
            foreach (var rank in ranks)
            {
                rank.canvasGroup.DOFade(1, 0.2f).SetDelay(endDelay);
                endDelay += 0.1f;
            }

            // Kept non-interactable until fully visible, so it cannot be pressed while
            // transparent.
            continueGroup.interactable = false;
            continueGroup.alpha = 0;
            continueGroup.DOFade(1, 0.2f).SetDelay(endDelay + 0.5f).OnComplete(() =>
            {
                continueGroup.interactable = true;
            });

            if (DalmevanServiceLocator.Ads.IsRewardedVideoAvailable() && BaseGameManager.Instance.Reward > 1)
            {
                continueNormalObject.SetActive(false);
                continueRVObject.SetActive(true);
            }
            else
            {
                continueNormalObject.SetActive(true);
                continueRVObject.SetActive(false);
            }
        }

        public void SetLeaderboard(List<Hole> holes)
        {
            for (int i = 0; i < ranks.Length; i++)
            {
                // Rows beyond the number of holes are hidden, and holes beyond the number of rows
                // are not shown.
                if (i >= holes.Count)
                {
                    ranks[i].canvasGroup.gameObject.SetActive(false);
                    continue;
                }
                
                ranks[i].canvasGroup.gameObject.SetActive(true);
                
                var rank = ranks[i];

                rank.scoreText.text = string.Format("{0}{1}", holes[i].Points, LocalizationManager.GetTranslation(holes[i].Points < 2 ? "TXT_GAME_POINT" : "TXT_GAME_POINTS"));
                rank.pseudoText.text = holes[i].Pseudo;
                rank.scoreText.color = holes[i].CurrentSkinParameters.mainColor;
                rank.pseudoText.color = holes[i].CurrentSkinParameters.mainColor;
                // The star reward comes from the current mode, using the zero-based position.
                rank.starText.text = GameManager.InstanceMode.GetStarRewardByRank(i).ToString();
                rank.localPlayerBackground.SetActive(holes[i].IsLocalPlayer);
            }
        }
    }
}
