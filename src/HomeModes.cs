/*
 * Builds and runs the game mode picker popup. Start clones one slot per mode, lays them out
 * centred on zero, and zooms whichever slot the snap scroll view highlights. Opening marks the
 * current mode's slot as selected, jumps the list to it, scales the list open, and hides the home
 * UI. Closing is refused until the opening finishes, then collapses the list and restores the home
 * UI. Selecting a slot sets the current mode, saves it through HomeManager, and slides the list to
 * that slot.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HomeModes : MonoBehaviour
{
    [Header("Home")]
    public RectTransform buttonTransfrom;

    [Header("Popup")]
    public GameObject modePopupObject;
    public RectTransform skinContentTransform;
    public ScrollRect scrollView;

    public HomeModeSlot slotPrefab;

    private Tween _displayTween;

    /// <summary>
    /// False while the list is scaling open and while it is closing.
    /// </summary>
    private bool _canClosePopup;
    private List<HomeModeSlot> _slotList = new List<HomeModeSlot>();

    private void Awake()
    {
        // Keeps the popup closed from the first frame, whatever state the scene was saved in.
        modePopupObject.SetActive(false);
    }

    private void Start()
    {
        // Slots are spaced exactly one prefab width apart.
        float slotWidth = slotPrefab.GetComponent<RectTransform>().rect.width;

        foreach (GameModeParameters gameModeParameters in GameModeManager.Instance.references.gameModes)
        {
            HomeModeSlot slot = Instantiate(slotPrefab, slotPrefab.transform.parent);
            // Activated explicitly because a clone copies the prefab's active state.
            slot.gameObject.SetActive(true);

            slot.SetGameMode(gameModeParameters);

            // With 3 modes of width 200, xPos is -200, 0 and 200; the negated values 200, 0 and
            // -200 are stored as the content x that centres each slot.
            float xPos = -slotWidth * (GameModeManager.Instance.references.gameModes.Length - 1) / 2f + _slotList.Count * slotWidth;
            slot.SetXPosition(Mathf.RoundToInt(-xPos));

            _slotList.Add(slot);
        }

        SnapScrollView snapScrollView = scrollView.GetComponent<SnapScrollView>();

        snapScrollView.OnElementHighlighted.AddListener(OnModeHighlighted);
    }

    public void DisplayWithAnimation(bool state)
    {
        if (_displayTween != null)
        {
            _displayTween.Kill();
        }

        if (state)
        {
            _displayTween =
                buttonTransfrom.DOAnchorPosX(0f, 0.2f)
                            .SetEase(Ease.OutBack);
        }
        else
        {
            // Hidden at x 120.
            _displayTween =
                buttonTransfrom.DOAnchorPosX(120f, 0.2f);
        }
    }

    private void OnModeHighlighted(int index)
    {
        for(int i = 0; i < _slotList.Count; i++)
        {
            // Only the highlighted index stays at full scale.
            _slotList[i].SetZoom(i == index);
        }
    }

    public void CALLBACK_BUTTON_OpenGameModes()
    {
        _canClosePopup = false;

        modePopupObject.SetActive(true);

        for(int i = 0; i < _slotList.Count; i++)
        {
            HomeModeSlot slot = _slotList[i];

            bool isSelectedSlot = (slot.CurrentModeParameters == GameModeManager.Instance.CurrentMode);

            slot.SetSelected(isSelectedSlot);

            if(isSelectedSlot)
            {
                // On opening, the content snaps straight to the selected slot without a tween.
                scrollView.content.anchoredPosition = new Vector3(slot.XPosition, 0f);

                OnModeHighlighted(i);
            }
        }

        // The list starts collapsed and opens after a 0.2 s delay over 0.2 s, so closing becomes
        // possible after about 0.4 s.
        skinContentTransform.localScale = new Vector3(1f, 0f, 1f);

        skinContentTransform.DOScaleY(1f, 0.2f)
                            .SetDelay(0.2f)
                            .OnComplete(() =>
                            {
                                _canClosePopup = true;
                            });

        // The home UI hides immediately while the popup animates in.
        HomeManager.Instance.DisplayHomeUI(false);
    }

    public void CALLBACK_BUTTON_CloseGameModes()
    {
        if(!_canClosePopup)
        {
            return;
        }

        _canClosePopup = false;

        // Forced to full scale before shrinking.
        skinContentTransform.localScale = new Vector3(1f, 1f, 1f); 

        skinContentTransform.DOScaleY(0f, 0.2f)
                            .OnComplete(() =>
                            {
                                modePopupObject.SetActive(false);

                                // The home UI returns only after the list has collapsed.
                                HomeManager.Instance.DisplayHomeUI(true);
                            });
    }

    public void CALLBACK_BUTTON_SelectMode(HomeModeSlot slot)
    {
        // Set before OnChangeGameMode so that call refreshes and saves the new mode.
        GameModeManager.Instance.CurrentMode = slot.CurrentModeParameters;

        HomeManager.Instance.OnChangeGameMode();

        for (int i = 0; i < _slotList.Count; i++)
        {
            HomeModeSlot newSlot = _slotList[i];

            bool isSelectedSlot = (newSlot.CurrentModeParameters == GameModeManager.Instance.CurrentMode);

            newSlot.SetSelected(isSelectedSlot);

            if (isSelectedSlot)
            {
                // Killing the previous slide keeps rapid selections from stacking two content
                // tweens.
                scrollView.content.DOKill();

                scrollView.content.DOAnchorPosX(newSlot.XPosition, 0.2f);

                OnModeHighlighted(i);
            }
        }
    }
}
