/*
 * Pops a countdown panel in and out with scale tweens. It shows each tick's number, and the
 * localized go text once the count reaches zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class UICountdown : MonoBehaviour {
   public GameObject content;
   public Text countdownText;

   private void Awake() {
      content.SetActive(false);
      countdownText.text = string.Empty;
   }

   public void Show() {
      content.SetActive(true);

      content.transform.localScale = Vector3.zero;
      content.transform.DOScale(1.0f, 0.2f).SetEase(Ease.OutBack);
   }

   public void Hide() {
      content.transform.DOScale(0.0f, 0.2f).OnComplete(() => {
         content.SetActive(false);
      });
   }

   public void SetCountdown(int countdown) {
      // Each tick restarts the text from zero scale, so every new value pops in.
      countdownText.transform.localScale = Vector3.zero;
      countdownText.transform.DOScale(1.0f, 0.2f);

      if (countdown > 0) {
         countdownText.text = countdown.ToString();
      } else {
         countdownText.text = LocalizationManager.GetTranslation("TXT_GAME_GO");
      }
   }
}
