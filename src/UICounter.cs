/*
 * Formats a count into the localized phrase chosen in the inspector, where the count fills the {0}
 * slot.
 */
using UnityEngine;

using UnityEngine.UI;
using Lean.Localization;

public class UICounter : MonoBehaviour {
   public Text countText;
   [LeanPhraseName]
   public string countLocalizationLabel;

   public void SetCount(int count) {
      countText.text = string.Format(LocalizationManager.GetTranslation(countLocalizationLabel), count);
   }
}
