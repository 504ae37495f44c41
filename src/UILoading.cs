/*
 * Drives a loading screen. It shows or hides the root object, sets the background image, localized
 * tips and mode texts, and fills a progress bar with a localized percentage label.
 */
using UnityEngine;
using UnityEngine.UI;

# pragma warning disable 0649

public class UILoading : MonoBehaviour
{
    [Header("Loading")]
    public GameObject loadingGameObject;
    public Image loadingBackgroundImage;
    public Image loadingBarImage;
    public Text loadingText;
    
    [Header("Tip")]
    public Text tipsText;

    [Header("Description")]
    public Text modeTitleText;
    public Text modeDescriptionText;

    public void Show()
    {
        loadingGameObject.SetActive(true);
    }

    public void Hide()
    {
        loadingGameObject.SetActive(false);
    }
    
    public void SetModeDescription(string modeTitle, string modeDescription)
    {
        modeTitleText.text = LocalizationManager.GetTranslation(modeTitle);
        modeDescriptionText.text = LocalizationManager.GetTranslation(modeDescription);
    }

    public void SetTips(string tips)
    {
        tipsText.text = LocalizationManager.GetTranslation(tips);        
    }

    public void SetLoadingImage(Sprite sprite)
    {
        loadingBackgroundImage.sprite = sprite;
    }

    public void UpdateLoading(float percent)
    {
        loadingBarImage.fillAmount = percent;
        // percent is a 0 to 1 fraction. For example, 0.456 fills 45.6% of the bar and the label
        // reads the loading text followed by "... 46%", because {1:0} rounds to a whole number.
        loadingText.text = string.Format("{0}... {1:0}%", LocalizationManager.GetTranslation("TXT_LOADING"), percent * 100);
    }
}
