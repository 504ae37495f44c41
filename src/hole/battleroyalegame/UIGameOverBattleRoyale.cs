/*
 * Shows the battle royale game-over screen. Callers set the rank, the victory title and the
 * killer, and then Show animates the title and background in. Show also fills in the star reward
 * for the rank and styles the rank text. Ranks 0 to 2 get their own colour and a larger font, and
 * all other ranks get grey. The continue area fades in last and becomes clickable only afterwards.
 * It shows the rewarded-video variant when an ad is available and the reward is above 1.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Presage;
using Lean.Localization;

namespace hole.battleroyalegame {
	public class UIGameOverBattleRoyale : MonoBehaviour {
      public CanvasGroup background;
      public Text title;

      public Text rankText;
      public Text rewardText;

      public Text killerText;

      [Header("Continue")]
      public CanvasGroup continueGroup;
      public GameObject continueNormalObject;
      public GameObject continueRVObject;

      /// <summary>
      /// Read by Show, so SetRank must come first; Show treats 0 as the top rank with the largest
      /// font.
      /// </summary>
      private int _rank;

      public void Show() {
         gameObject.SetActive(true);

         title.rectTransform.anchoredPosition = new Vector2(0, 130);
         background.alpha = 0;
         // The background fades in from 0.8 s, and the title slides up from 130 to 210 starting at
         // 0.5 s.
         background.DOFade(1.0f, 0.3f).SetDelay(0.8f);
         title.rectTransform.DOAnchorPosY(210, 0.3f).SetDelay(0.5f);

         rewardText.text = GameManager.InstanceMode.GetStarRewardByRank(_rank).ToString();

         Color color = Color.white;
         int fontSize = 35;
         // The key is built from the raw rank; for example, rank 3 uses TXT_GAME_POSITION_3.
         string translation = string.Format("TXT_GAME_POSITION_{0}", _rank);
         if (_rank == 0) {
            color = ColorUtils.HexToColor(0xfce864, 1.0f);
            fontSize = 50;
         } else if (_rank == 1) {
            color = ColorUtils.HexToColor(0xe1ede6, 1.0f);
            fontSize = 45;
         } else if (_rank == 2) {
            color = ColorUtils.HexToColor(0xeea66a, 1.0f);
            fontSize = 40;
         } else {
            color = ColorUtils.HexToColor(0xcbcbcb, 1.0f);
            fontSize = 35;
         }
         rankText.text = LocalizationManager.GetTranslation(translation);
         rankText.color = color;
         rankText.fontSize = fontSize;

         // The continue group fades in at 1.8 s (delay plus 0.5) and only then accepts input, so
         // taps during the result animation are ignored.
         float delay = 1.3f;

         continueGroup.interactable = false;
         continueGroup.alpha = 0;

         continueGroup.DOFade(1.0f, 0.2f).SetDelay(delay + 0.5f).OnComplete(() => {
            continueGroup.interactable = true;
         });

         // The rewarded-video continue shows only when an ad is available and the reward is above
         // 1; otherwise the normal one shows.
         if (DalmevanServiceLocator.Ads.IsRewardedVideoAvailable() && BaseGameManager.Instance.Reward > 1) {
            continueNormalObject.SetActive(false);
            continueRVObject.SetActive(true);
         } else {
            continueNormalObject.SetActive(true);
            continueRVObject.SetActive(false);
         }
      }

      public void SetRank(int rank) {
         _rank = rank;
      }

      public void SetVictory(bool b) {
         if (b) {
            title.text = LocalizationManager.GetTranslation("TXT_GAME_OVER_VICTORY");
         } else {
            title.text = LocalizationManager.GetTranslation("TXT_GAME_OVER_EATEN");
         }
      }

      public void SetKiller(Hole killer) {
         // A null killer hides the line; a non-null one shows it again with the killer's name.
         if (killer == null) {
            killerText.gameObject.SetActive(false);
         } else {
            killerText.gameObject.SetActive(true);
            // The killer's pseudo is wrapped in a rich-text color tag built from their skin's main
            // colour, then inserted into the localized sentence.
            killerText.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_EATEN_BY"), string.Format("<color=#{0}>{1}</color>", ColorUtils.ColorToHex(killer.CurrentSkinParameters.mainColor), killer.Pseudo));            
         }
      }
	}
}
