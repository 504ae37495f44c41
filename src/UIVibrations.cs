/*
 * A settings button that flips the vibration preference in PlayerData, saves it at once, and
 * redraws the icon and label. Redrawing in OnEnable keeps the button in step with any change made
 * while it was hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIVibrations : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences {
        public Image vibrationIcon;
        public Sprite vibrationOnSprite;
        public Sprite vibrationOffSprite;
        public Text vibrationText;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private void OnEnable() {
        UpdateButton();
    }

    public void CALLBACK_BUTTON_ToggleVibrations() {
        PlayerData.Instance.Vibrations = !PlayerData.Instance.Vibrations;
        PlayerData.Instance.SaveData();
        UpdateButton();
    }

    private void UpdateButton() {
        bool v = PlayerData.Instance.Vibrations;
        if (v) {
            references.vibrationIcon.sprite = references.vibrationOnSprite;
            // Two lines: the translated title above a translated yes or no.
            references.vibrationText.text = $"{LocalizationManager.GetTranslation("TXT_VIBRATIONS")}\n{LocalizationManager.GetTranslation("TXT_YES")}";
        }
        else {
            references.vibrationIcon.sprite = references.vibrationOffSprite;
            references.vibrationText.text = $"{LocalizationManager.GetTranslation("TXT_VIBRATIONS")}\n{LocalizationManager.GetTranslation("TXT_NO")}";
        }
    }
}
