/*
 * Drives one map card in the selector: SetParameters fills the image and name and picks the locked
 * or unlocked look, SetFocus and TweenFocus clear or darken a focus overlay, and the popup and
 * unlock effects react to the player's rank. The lock rule follows HoleLobbyManager's MapUnlock
 * mode: development mode shows every card unlocked, while the rank modes compare the rank from
 * PlayerData's Xp with the card's fast or slow required rank. Focusing a locked card whose rank is
 * already reached unlocks it at once and records that in PlayerData; otherwise the rank popup
 * opens.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMapElement : MonoBehaviour
{
    #region References

    /// <summary>
    /// Inspector references. unlockInfoPopup and unlockNotification may be left empty, because they
    /// are checked before use.
    /// </summary>
    [Serializable]
    public class EditorReferences
    {
        public RectTransform rectTransform;
        public Image backgroundImage;
        public Image mapImage;
        public Text mapName;
        public GameObject lockedFilter;
        public CanvasGroup unlockCanvasGroup;
        public Image focusFilter;
        public GameObject unlockInfoPopup;
        public Image unlockRankImage;
        public GameObject unlockNotification;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    #endregion

    #region Custom variables and properties

    private MapParameters _currentParameters;
    /// <summary>
    /// Running hide tween of the rank popup. It is null when no hide is in progress, and
    /// ShowUnlockInfos uses that to avoid restarting the hide.
    /// </summary>
    private Tween _infoPopupTween;
    public RectTransform rectTransform => references.rectTransform;
    public MapParameters CurrentParameters => _currentParameters;
    #endregion

    #region Core methods

    public void SetParameters(MapParameters p)
    {
        _currentParameters = p;

        references.mapImage.sprite = p.loadingSprite;
        references.mapName.text = p.mapName;

        if (HoleLobbyManager.Instance.MapUnlock == HoleLobbyManager.MapUnlockMode.DevelopmentMode)
        {
            SetUnlocked(true);
            if (references.unlockInfoPopup)
            {
                references.unlockInfoPopup.SetActive(false);
            }
        }
        else
        {
            SetUnlocked(PlayerData.Instance.IsMapUnlocked(p.id));
            if (references.unlockInfoPopup)
            {
                references.unlockInfoPopup.SetActive(false);

                // A mode that is neither rank mode leaves the required rank at 0, so the medal of
                // RankInfos[0] is shown.
                var requiredRank = 0;
                if (HoleLobbyManager.Instance.MapUnlock == HoleLobbyManager.MapUnlockMode.UnlockByRankFast)
                {
                    requiredRank = _currentParameters.requiredRankFast;
                }
                else if (HoleLobbyManager.Instance.MapUnlock == HoleLobbyManager.MapUnlockMode.UnlockByRankSlow)
                {
                    requiredRank = _currentParameters.requiredRankSlow;
                }

                // RankInfos is indexed directly, so every required rank must lie inside that
                // collection's range.
                var rankInfos = PlayerManager.Instance.RankInfos[requiredRank];
                references.unlockRankImage.sprite = rankInfos.medal;
            }
        }
    }

    public void SetUnlocked(bool s)
    {
        references.backgroundImage.color = s ? Color.white : Color.black;
        references.lockedFilter.SetActive(!s);
        references.mapName.color = s ? Color.white : new Color(3.0f / 4.0f, 3.0f / 4.0f, 3.0f / 4.0f);
    }

    public void SetFocus(bool s)
    {
        // Stopping the filter's tweens first keeps a running TweenFocus fade from overwriting the
        // color set below.
        references.focusFilter.DOKill();

        if (s)
        {
            // Transparent, the focused value TweenFocus fades to.
            references.focusFilter.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            if (HoleLobbyManager.Instance.MapUnlock != HoleLobbyManager.MapUnlockMode.DevelopmentMode &&
                !PlayerData.Instance.IsMapUnlocked(_currentParameters.id))
            {
                var requiredRank = 0;
                if (HoleLobbyManager.Instance.MapUnlock == HoleLobbyManager.MapUnlockMode.UnlockByRankFast)
                {
                    requiredRank = _currentParameters.requiredRankFast;
                }
                else if (HoleLobbyManager.Instance.MapUnlock == HoleLobbyManager.MapUnlockMode.UnlockByRankSlow)
                {
                    requiredRank = _currentParameters.requiredRankSlow;
                }

                // Example: with a required rank of 3, a player whose Xp gives rank 3 or more gets
                // the unlock animation now, while rank 2 sees the popup instead.
                if (PlayerManager.Instance.GetRank(PlayerData.Instance.Xp) >= requiredRank)
                {
                    UnlockMap();
                }
                else
                {
                    ShowUnlockInfos(true);
                }
            }
        }
        else
        {
            // Alpha 200/255, about 0.78, is the dimmed value TweenFocus also fades back to.
            references.focusFilter.color = new Color(0.0f, 0.0f, 0.0f, 200.0f / 255.0f);
            if (HoleLobbyManager.Instance.MapUnlock != HoleLobbyManager.MapUnlockMode.DevelopmentMode &&
                references.unlockNotification)
            {
                var requiredRank = 0;
                if (HoleLobbyManager.Instance.MapUnlock == HoleLobbyManager.MapUnlockMode.UnlockByRankFast)
                {
                    requiredRank = _currentParameters.requiredRankFast;
                }
                else if (HoleLobbyManager.Instance.MapUnlock == HoleLobbyManager.MapUnlockMode.UnlockByRankSlow)
                {
                    requiredRank = _currentParameters.requiredRankSlow;
                }

                // The badge marks an unfocused card that is still locked but whose rank is already
                // reached, so it will unlock when focused.
                var activeNotification = !PlayerData.Instance.IsMapUnlocked(_currentParameters.id) &&
                                         PlayerManager.Instance.GetRank(PlayerData.Instance.Xp) >= requiredRank;
                references.unlockNotification.SetActive(activeNotification);
            }
        }
    }

    public void TweenFocus(bool s)
    {
        references.focusFilter.DOKill();

        if (s)
        {
            references.focusFilter.DOFade(0.0f, 0.2f);
        }
        else
        {
            references.focusFilter.DOFade(200.0f / 255.0f, 0.2f);
        }
    }

    public void UnlockMap()
    {
        // Going from black to white over half a second gives the reveal, while the lock filter and
        // grey name are cleared at once.
        references.backgroundImage.color = Color.black;
        references.backgroundImage.DOColor(Color.white, 0.5f);
        references.lockedFilter.SetActive(false);
        references.mapName.color = Color.white;

        references.unlockCanvasGroup.gameObject.SetActive(true);
        references.unlockCanvasGroup.alpha = 1.0f;
        references.unlockCanvasGroup.DOFade(0.0f, 0.5f);
        references.unlockCanvasGroup.transform.localScale = Vector3.one;
        // The overlay grows to double size while fading out, then hides itself when the scale
        // tween ends.
        references.unlockCanvasGroup.transform.DOScale(2.0f, 0.5f).OnComplete(() =>
        {
            references.unlockCanvasGroup.gameObject.SetActive(false);
        });

        // Once saved, later SetParameters and SetFocus calls treat this map as unlocked.
        PlayerData.Instance.SetMapUnlocked(CurrentParameters.id);
    }

    public void ShowUnlockInfos(bool s)
    {
        if (!references.unlockInfoPopup)
        {
            return;
        }
        if (s)
        {
            references.unlockInfoPopup.SetActive(true);
            // Killing a pending hide keeps its completion callback from deactivating the popup
            // that has just been shown.
            _infoPopupTween.Kill();
            _infoPopupTween = null;
            // The popup opens from zero height with a slight overshoot.
            references.unlockInfoPopup.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
            references.unlockInfoPopup.transform.DOScaleY(1.0f, 0.2f).SetEase(Ease.OutBack);
        }
        else
        {
            // A hide starts only for a visible popup with no hide already running, so repeated
            // calls don't restart the shrink.
            if (references.unlockInfoPopup.activeSelf && _infoPopupTween == null)
            {
                _infoPopupTween?.Kill();
                references.unlockInfoPopup.transform.DOKill();
                // Clearing the field in the callback lets the next hide request run.
                _infoPopupTween = references.unlockInfoPopup.transform.DOScaleY(0.0f, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    references.unlockInfoPopup.SetActive(false);
                    _infoPopupTween = null;
                });
            }
        }
    }

    #endregion
}
