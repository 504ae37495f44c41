/*
 * Shows short animated texts over the game. Generic messages use pooled Texts that drift up and
 * fade, while the dedicated level-up and kill labels are reused for each event.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIFloatingText : MonoBehaviour {
   public ObjectPool textPool;

   public Text levelUpText;
   public Text killText;

   public void ShowText(string str) {
      // Each message gets its own pooled Text, so several can float at once, and moving it last
      // draws it over the others.
      Text newText = textPool.GetNext<Text>();
      newText.transform.SetAsLastSibling();
      newText.fontSize = 20;
      newText.color = Color.white;
      newText.text = str;
      newText.rectTransform.anchoredPosition = new Vector3(0, 20);
      // Tweens left on a reused text are killed before the new fade and rise start.
      newText.DOKill();
      newText.DOFade(0.0f, 0.5f).SetDelay(0.5f).OnComplete(() => {
         if (newText) {
            newText.gameObject.SetActive(false);
         }
      });
      newText.rectTransform.DOKill();
      // The text rises from 20 to 70 over 1 s and fades out during the second half of that time.
      newText.rectTransform.DOAnchorPosY(70, 1.0f).SetEase(Ease.Linear);
   }

   public void ShowLevelUp(Color color, bool isMaxLevel = false) {
      if (isMaxLevel) {
         levelUpText.text = LocalizationManager.GetTranslation("TXT_GAME_SIZE_MAX");
      } else {
         levelUpText.text = LocalizationManager.GetTranslation("TXT_GAME_SIZE_UP");
      }
      levelUpText.gameObject.SetActive(true);
      levelUpText.color = color;
      levelUpText.rectTransform.anchoredPosition = new Vector3(0, 20);

      levelUpText.DOKill();
      // The label stays visible for 1 s, fades over 0.3 s, and is then hidden.
      levelUpText.DOFade(0.0f, 0.3f).SetDelay(1.0f).OnComplete(() => {
         if (levelUpText) {
            levelUpText.gameObject.SetActive(false);
         }
      });
      levelUpText.rectTransform.DOKill();
      levelUpText.rectTransform.DOAnchorPosY(90, 1.0f).SetEase(Ease.OutBack);
   }

   public void ShowKill(Color color, int count, int pts) {
      // Only the first kill of a streak resets the label's position. Later kills keep the label
      // where the last tween left it and animate on from there.
      if (count == 1) {
         killText.gameObject.SetActive(true);
         killText.rectTransform.anchoredPosition = new Vector3(0, 20);
      }

      killText.rectTransform.DOKill();
      killText.DOKill();

      string str = string.Empty;
      // Counts 1 to 6 use key suffixes 0 to 5; for example, a count of 3 uses TXT_GAME_KILL_2.
      // Higher counts share the serial-kill text. The points follow after a plus sign.
      if (count <= 6) {
         str = string.Format("{0} +{1}", LocalizationManager.GetTranslation(string.Format("TXT_GAME_KILL_{0}", count-1)), pts);
      } else {
         str = string.Format("{0} +{1}", LocalizationManager.GetTranslation("TXT_GAME_SERIAL_KILL"), pts);
      }
      
      killText.text = str;
      killText.color = color;
      // The scale pops from 0.9 to 1.2 and stays enlarged until the label is hidden.
      killText.rectTransform.localScale = Vector3.one * 0.9f;
      killText.rectTransform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.OutBack);
      killText.rectTransform.DOAnchorPosY(110, 0.5f).SetEase(Ease.OutBack);
      killText.DOFade(0.0f, 0.5f).SetDelay(1.0f).OnComplete(() => {
         if (killText) {
            killText.gameObject.SetActive(false);
         }
      });
   }
}
