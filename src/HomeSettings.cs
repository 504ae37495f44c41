/*
 * Runs the home settings popup and slides the no-ads and settings buttons in or out. Opening fades
 * in a dark overlay and raises the popup. Closing is accepted only after that fade-in ends. The
 * popup is hidden and the home UI restored once the fade-out completes. The vibration toggle is
 * saved to player data and shown in the icon and label, and the GDPR entry is shown only when the
 * ad service reports it applies.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeSettings : MonoBehaviour
{
    [Header("Home")]
    public RectTransform noAdsButton;
    public RectTransform settingsButton;

    [Header("Popup")]
    public GameObject settingsPopupObject;
    public Image fadeImage;

    public RectTransform popupTransform;
    
    [Header("Vibrations")]
    public Image vibrationIcon;

    public Sprite vibrationOnSprite, vibrationOffSprite;

    public Text vibrationText;
    
    [Header("GDPR")]
    public GameObject GDPRObject;

    /// <summary>
    /// Holds the running button slide so the next call can kill it first.
    /// </summary>
    private Tween _displayTween;
    
    /// <summary>
    /// False from opening until the fade-in ends, and again once closing starts, so early or
    /// repeated close taps are ignored.
    /// </summary>
    private bool _canClosePopup;
    
    private void Awake()
    {
        settingsPopupObject.SetActive(false);
    }
    
    private void Start()
    {
        UpdateVibrationButton();
        
        DalmevanServiceLocator.Ads.RequestGdprApplicability(OnGDPRApplicabiliy);
    }
    
    public void DisplayWithAnimation(bool state)
    {
        // Stops a show and a hide from fighting over the same positions.
        if(_displayTween != null)
            _displayTween.Kill();
            
        if(state)
        {
            _displayTween = DOTween.Sequence()
                .Join(noAdsButton.DOAnchorPosX(95, 0.2f)
                    .SetEase(Ease.OutBack))
                .Join(settingsButton.DOAnchorPosX(110, 0.2f)
                    .SetEase(Ease.OutBack));

            return;
        }

        // Hiding sends both buttons to x=250 with the default ease rather than OutBack.
        _displayTween = DOTween.Sequence()
            .Join(noAdsButton.DOAnchorPosX(250, 0.2f))
            .Join(settingsButton.DOAnchorPosX(250, 0.2f));
    }

    public void CALLBACK_BUTTON_OpenSettings()
    {
        _canClosePopup = false;
        
        settingsPopupObject.SetActive(true);
        
        HomeManager.Instance.DisplayHomeUI(false);
        
        //Fade image
        fadeImage.color = new Color(0, 0, 0, 0);
        // The overlay goes from transparent to 0.4 alpha over 0.3 s, and only then does closing
        // work.
        fadeImage.DOFade(0.4f, 0.3f).OnComplete(() => _canClosePopup = true);

        //Popup
        popupTransform.anchoredPosition = new Vector2(0, -600);
        
        // After a 0.2 s delay, the popup rises from y=-600 to 30 over 0.2 s with an OutBack
        // overshoot.
        popupTransform.DOAnchorPosY(30, 0.2f).SetDelay(0.2f).SetEase(Ease.OutBack);
    }

    public void CALLBACK_BUTTON_CloseSettings()
    {
        if (!_canClosePopup)
            return;
        
        _canClosePopup = false;
        
        //Fade image
        fadeImage.DOKill();
        // The DOKill above drops any unfinished fade, so only this callback runs.
        fadeImage.DOFade(0f, 0.3f).OnComplete(() =>
        {
            settingsPopupObject.SetActive(false);
            
            HomeManager.Instance.DisplayHomeUI(true);
        });

        popupTransform.DOKill();
        // Snapping to 30 makes the slide down start from the open position even if the opening
        // slide was cut short.
        popupTransform.anchoredPosition = new Vector2(0, 30);
        
        popupTransform.DOAnchorPosY(-600, 0.2f);
    }

    public void CALLBACK_BUTTON_ShowPrivacyPolicy()
    {
        DalmevanServiceLocator.Ads.ShowGDPRSettings();
    }
    
    public void CALLBACK_BUTTON_ToggleVibrations()
    {
        // Flips the setting, saves it at once, then refreshes the icon and label.
        PlayerData.Instance.Vibrations = !PlayerData.Instance.Vibrations;
        PlayerData.Instance.SaveData();

        UpdateVibrationButton();
    }

    public void OnGDPRApplicabiliy(bool b)
    {
        GDPRObject.SetActive(b);
    }

    private void UpdateVibrationButton()
    {
        var isVibrationEnabled = PlayerData.Instance.Vibrations;

        if (isVibrationEnabled)
        {
            vibrationIcon.sprite = vibrationOnSprite;
            // Puts the translated title and the translated yes on separate lines.
            vibrationText.text = string.Format("{0}\n{1}", LocalizationManager.GetTranslation("TXT_VIBRATIONS"), LocalizationManager.GetTranslation("TXT_YES"));
            return;
        }
        
        vibrationIcon.sprite = vibrationOffSprite;
        vibrationText.text = string.Format("{0}\n{1}", LocalizationManager.GetTranslation("TXT_VIBRATIONS"), LocalizationManager.GetTranslation("TXT_NO"));
    }
}
