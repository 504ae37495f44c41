/*
 * At start, shows the Chinese title instead of the default one when the localization language is
 * Chinese.
 */
using UnityEngine;

public class HomeTitle : MonoBehaviour {
   public GameObject title;
   public GameObject titleChinese;

   private void Start() {
      if (LocalizationManager.GetLanguage() == "Chinese") {
         title.SetActive(false);
         titleChinese.SetActive(true);
      } else { 
         title.SetActive(true);
         titleChinese.SetActive(false);
      }
   }
}
