/*
 * Shows the speed run game-over screen. Callers set the colour and score, and then Show animates
 * the title and background. It fills the progress bar to the score over 1 s while counting the
 * percentage up alongside. As the counted value crosses each star reward threshold, the matching
 * marker is tinted and pulsed and the reward text updates. The shown reward is therefore the one
 * for the last threshold passed. The continue area fades in afterwards and becomes clickable only
 * once that fade ends.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Presage;
using Lean.Localization;

namespace hole.speedrungame {
	public class UIGameOverSpeedRun : MonoBehaviour {
      public CanvasGroup background;
      public Text title;

      public Image progressionImage;
      public Text progressionText;
      public Text rewardText;
      public Transform[] scaleObjects;

      [Header("Continue")]
      public CanvasGroup continueGroup;
      public GameObject continueNormalObject;
      public GameObject continueRVObject;

      public void Show() {
         gameObject.SetActive(true);

         title.rectTransform.anchoredPosition = new Vector2(0, 130);
         background.alpha = 0;

         title.rectTransform.DOAnchorPosY(210, 0.3f).SetDelay(0.5f);
         background.DOFade(1.0f, 0.3f).SetDelay(0.8f);

         float delay = 1.3f;

         progressionImage.fillAmount = 0.0f;
         // _score is used directly as the fill amount; the text below shows it times 100, so
         // 0.4567 reads as 45.67%.
         progressionImage.DOFillAmount(_score, 1.0f).SetEase(Ease.Linear).SetDelay(delay);

         rewardText.text = "0";
         progressionText.text = "0.00%";
         float val = 0;
         // The setter compares the old value with the new one, so each threshold fires once, when
         // first crossed. Several thresholds crossed in one frame fire in table order, and
         // thresholds above _score never fire.
         DOTween.To(() => val, x => {
            for (int i=0; i<GameManager.STAR_REWARD_THRESHOLD_TABLE.Length; i++) {
               if (val <= GameManager.STAR_REWARD_THRESHOLD_TABLE[i] && x > GameManager.STAR_REWARD_THRESHOLD_TABLE[i]) {
                  SetSelectedRewardSpeedRun(i);
               }
            }
            val = x;
         }, _score, 1.0f).SetEase(Ease.Linear).OnUpdate(() => {
            if (progressionText) {
               progressionText.text = string.Format("{0:0.00}%", val * 100);
            }
         }).SetDelay(delay);

         continueGroup.interactable = false;
         continueGroup.alpha = 0;

         continueGroup.DOFade(1.0f, 0.2f).SetDelay(delay + 0.5f).OnComplete(() => {
            continueGroup.interactable = true;
         });

         if (DalmevanServiceLocator.Ads.IsRewardedVideoAvailable() && BaseGameManager.Instance.Reward > 1) {
            continueNormalObject.SetActive(false);
            continueRVObject.SetActive(true);
         } else {
            continueNormalObject.SetActive(true);
            continueRVObject.SetActive(false);
         }
      }

      /// <summary>
      /// Run progress used as fill and percentage; must be set before Show.
      /// </summary>
      private float _score;
      /// <summary>
      /// Tint applied to the reward markers as each threshold is crossed.
      /// </summary>
      private Color _color;

      public void SetColor(Color color) {
         _color = color;
         progressionImage.color = color;
         progressionText.color = color;
      }

      public void SetScore(float score) {
         _score = score;
      }

      public void SetSelectedRewardSpeedRun(int index) {
         // Markers are stored in reverse table order; with 3 thresholds, index 0 uses
         // scaleObjects[2] and index 2 uses scaleObjects[0].
         Transform t = scaleObjects[GameManager.STAR_REWARD_THRESHOLD_TABLE.Length - index - 1].transform;
         var graphics = t.gameObject.GetComponentsInChildren<Graphic>();
         foreach (Graphic g in graphics) {
            g.DOColor(_color, 0.3f);
         }
         // The pulse grows with the index: index 0 peaks at 1.1 and index 2 at 1.3. The two-loop
         // yoyo then returns the marker to its start scale.
         t.DOScale(Vector3.one * (1.0f + (index + 1) * 0.1f), 0.2f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
         // The reward table is indexed the same way as the threshold table.
         rewardText.text = GameManager.STAR_REWARD_TABLE[index].ToString();
      }
	}
}
