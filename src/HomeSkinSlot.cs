/*
 * Shows one skin in the home skin carousel. SetParameters supplies the icon and tint. An optional
 * achievement panel shows either a progress bar with counts or a best-score line. SetUnlocked,
 * SetZoom and SetSelected restyle the slot as the player scrolls and picks. SetParameters must run
 * before SetAchievement or SetUnlocked(true), because both read the stored parameters' colours.
 * SetZoom enlarges the highlighted slot and pops its panel open; on the other slots it shrinks the
 * slot and collapses the panel through a tracked tween.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class HomeSkinSlot : SnapScrollViewElement {
   public Image skinImage;
   public Canvas canvas;
   public GameObject selectedObject;

   [Header("Achievement")]
   public GameObject achievementObject;
   public Text infoUnlockText;
   public GameObject progressionObject;
   public Image progressionBarImage;
   public Text progressionText;
   public GameObject bestObject;
   public Text bestText;

   private SkinParameters _currentParameters;
   private Achievement _achievement;

   /// <summary>
   /// Collapse tween started by SetZoom(false). It is non-null only while the panel is shrinking,
   /// and it is cleared when it finishes or when a zoom-in cuts it short.
   /// </summary>
   private Tween _achievementPopupTween;

   public SkinParameters CurrentParameters { get { return _currentParameters; } }

   public void SetParameters(SkinParameters parameters) {
      _currentParameters = parameters;

      skinImage.sprite = _currentParameters.skinIcon;
      skinImage.color = _currentParameters.skinColor;
   }

   public void SetAchievement(Achievement achievement) {
      _achievement = achievement;

      infoUnlockText.text = _achievement.GetDescription();

      // Both panels are hidden first, so at most one shows, and neither shows when the achievement
      // has no progression and no best score.
      progressionObject.SetActive(false);
      bestObject.SetActive(false);

      if (_achievement.hasProgression) {
         progressionObject.SetActive(true);
         // The cast makes the division fractional; for example, a state of 3 against an objective
         // of 10 gives a fill of 0.3.
         progressionBarImage.fillAmount = (float)_achievement.GetCurrentState() / _achievement.GetObjective();
         progressionText.text = string.Format("{0} / {1}", _achievement.GetCurrentState(), _achievement.GetObjective());
         progressionBarImage.color = _currentParameters.mainColor;
         progressionText.color = _currentParameters.mainColor;

      } else if (_achievement.hasBestScore) {
         bestObject.SetActive(true);
         bestText.text = string.Format("{0} {1}", LocalizationManager.GetTranslation("TXT_GAME_BEST").ToUpper(), _achievement.GetBest());
         bestText.color = _currentParameters.mainColor;
      }
   }

   public void SetUnlocked(bool state) {
      if (state) {
         skinImage.color = _currentParameters.skinColor;
      } else {
         // Locked skins are drawn in an opaque dark grey instead of their own colour.
         skinImage.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
      }
   }

   public void SetZoom(bool state) {
      if (state) {
         transform.localScale = Vector3.one;
         // The highlighted slot draws above its neighbours, which drop to sorting order -1 when
         // unzoomed.
         canvas.sortingOrder = 10;

         // The popup is only reopened when hidden or collapsing, which avoids restarting the pop
         // each time the highlight is refreshed.
         if (_achievement && (!achievementObject.activeSelf || _achievementPopupTween != null)) {
            achievementObject.SetActive(true);
            // Killing the collapse tween also stops its OnComplete from hiding the panel that is
            // being reopened here.
            _achievementPopupTween.Kill();
            _achievementPopupTween = null;
            // The panel restarts flat at Y scale 0 and springs to full height over 0.2 s with an
            // overshoot.
            achievementObject.transform.localScale = new Vector3(1, 0, 1);
            achievementObject.transform.DOScaleY(1.0f, 0.2f).SetEase(Ease.OutBack);
         }
      } else { 
         transform.localScale = Vector3.one * 0.75f;
         canvas.sortingOrder = -1;

         if (_achievementPopupTween != null) {
            _achievementPopupTween.Kill();
         }
         // This also stops a running pop-open tween, so two scale tweens never run on the panel at
         // once.
         achievementObject.transform.DOKill();
         // The collapse runs even when the slot has no achievement. Its callback hides the panel
         // and clears the reference, which lets the next SetZoom(true) see that the panel is fully
         // closed.
         _achievementPopupTween = achievementObject.transform.DOScaleY(0.0f, 0.2f).SetEase(Ease.Linear).OnComplete(() => {
            // Unity's null check skips SetActive if the panel was destroyed before the tween
            // ended.
            if (achievementObject) {
               achievementObject.SetActive(false);
            }
            _achievementPopupTween = null;
         });
      }
   }

   public void SetSelected(bool state) {
      if (state) {
         selectedObject.SetActive(true);
      } else { 
         selectedObject.SetActive(false);
      }
   }
}
