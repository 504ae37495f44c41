/*
 * Runs the popup that offers a rewarded video before play. ShowRV pops it in with both buttons
 * locked until the opening animation ends, and HideRV reverses it. Yes logs the choice and, when
 * an ad is available, shows it with StartGame as the callback; No logs the choice and starts a
 * normal game. StartGame stores the bigger flag on App, hides the popup and starts the matching
 * game mode.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIRewardedVideo : MonoBehaviour
{
    #region References

    [Serializable]
    public class EditorReferences
    {
        [Header("Rank Up")]
        public GameObject rvObject;
        public Transform rvPopup;
        public Image fadeImage;
        public Button yesButton;
        public Button noButton;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    #endregion

    #region Core methods

    private Color _fadeColor;

    private void Awake()
    {
        // The fade as set in the editor; HideRV leaves it transparent.
        _fadeColor = references.fadeImage.color;
    }

    public void ShowRV()
    {
        references.rvObject.SetActive(true);

        references.rvPopup.localScale = Vector3.zero;
        references.yesButton.interactable = false;
        references.noButton.interactable = false;
        references.fadeImage.color = _fadeColor;
        // From() makes the fade run from transparent up to the saved color, so the backdrop fades
        // in.
        references.fadeImage.DOFade(0, 0.3f).From();
        references.rvPopup.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            references.yesButton.interactable = true;
            references.noButton.interactable = true;
        });
    }

    public void HideRV()
    {
        references.yesButton.interactable = false;
        references.noButton.interactable = false;
        references.fadeImage.DOFade(0.0f, 0.3f);
        references.rvPopup.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            references.rvObject.SetActive(false);
        });
    }

    #region Callbacks

    public void CALLBACK_BUTTON_OnYes()
    {
        AnalyticsManager.LogBiggerRV(true);
        // With no ad available the press does nothing, and the popup stays open with its buttons
        // still usable.
        if (AdManager.Instance.IsRewardedVideoAvailable())
        {
            AdManager.Instance.ShowRV(StartGame);
        }
    }

    public void CALLBACK_BUTTON_OnNo()
    {
        AnalyticsManager.LogBiggerRV(false);
        StartGame(false);
    }
    #endregion

    private void StartGame(bool bigger)
    {
        App.Instance.enableBigStart = bigger;
        HideRV();
        // Example: a finished ad passing true calls PlayBigger, while No passes false and calls
        // Play.
        if (bigger)
        {
            HomeManager.Instance.PlayBigger();
        }
        else
        {
            HomeManager.Instance.Play();
        }
    }

    #endregion
}
