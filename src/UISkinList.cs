/*
 * Builds one tile per skin from SkinManager, opens and closes the list with a vertical scale
 * tween, and on each frame while shown reads the scroll snap's position to enlarge the centred
 * tile and switch the select, trial and purchase buttons. A skin is identified in three ways: its
 * skinIndex, its list position (the order of SkinManager.Skins, kept in _currentSkins), and its
 * scroll position (its sibling index in the container). GetSkinIndex turns a scroll position into
 * a skinIndex. Locked event skins are moved out of the container, so scroll and list positions can
 * differ. InitList must run before Show or any button callback, since it fills both collections.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UISkinList : MonoBehaviour
{
    /// <summary>
    /// Scene objects set in the inspector. Each branch of SetSelectButtonEnabled leaves at most one
    /// of selectDisabledButton, IAPButton, rvTrialOnlyButton and rvAndIAPGroup active.
    /// </summary>
    [System.Serializable]
    public class EditorReferences {
        public UISkinListElement skinPrefab;
        public Transform skinListContainer;
        public ScrollSnap scrollSnap;

        public RectTransform QuitButton;
        
        public GameObject selectButton;
        public GameObject selectDisabledButton;
        public GameObject rvTrialOnlyButton;
        public GameObject rvAndIAPGroup;
        public GameObject IAPButton;

        public List<Text> priceTags;
        public List<Button> buyButtons;
        public List<GameObject> loadingInfos;
        public List<GameObject> BuyingObjects;
        
        public GameObject eventBackground;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    /// <summary>
    /// Same order as SkinManager.Skins, so element i sits at list position i; SetSelectedSkin takes
    /// these positions.
    /// </summary>
    private List<UISkinListElement> _currentSkins;
    /// <summary>
    /// Only true between Show and Hide; Update does nothing while it is false.
    /// </summary>
    private bool _isShown;
    private bool _filterEvent;
    /// <summary>
    /// Keyed by skinIndex; Dictionary.Add throws if two skins share a skinIndex.
    /// </summary>
    private Dictionary<int, UISkinListElement> _skinsDictionary;

    /// <summary>
    /// Call this once: it destroys the template after cloning, so a later call would have no prefab
    /// to instantiate.
    /// </summary>
    public void InitList() {
        _currentSkins = new List<UISkinListElement>();
        _skinsDictionary = new Dictionary<int, UISkinListElement>();

        foreach (SkinParameters skin in SkinManager.Instance.Skins) {
            UISkinListElement element = Instantiate(references.skinPrefab, references.skinListContainer);
            element.SetParameters(skin);
            element.SetSprite(skin.skinIcon);
            element.SetColor(skin.skinColor);
            element.SetSelected(false);
            element.SetZoom(false);
            element.gameObject.SetActive(true);
            _currentSkins.Add(element);
            _skinsDictionary.Add(skin.skinIndex, element);
        }

        // The template itself lives in the scene, so it is removed to keep it out of the scrolled
        // children.
        Destroy(references.skinPrefab.gameObject);
        gameObject.SetActive(false);
        _isShown = false;
    }

    public void SetEventFilter(bool eventOnly) {
        _filterEvent = eventOnly;
        references.eventBackground.SetActive(eventOnly);
    }
    
    public void Show() {
        gameObject.SetActive(true);
        // Resets the snap first; it is moved to the selected tile below, once visibility has been
        // settled.
        references.scrollSnap.MoveToIndex(0);
        // This is a list position. FindIndex returns -1 if the saved skin is not in Skins, and
        // indexing _currentSkins with it further down would throw.
        int index = SkinManager.Instance.Skins.FindIndex(s => s.skinIndex == PlayerData.Instance.Skin);
        SetSelectedSkin(index);
        for (int i = 0; i < _currentSkins.Count; i++) {
            _currentSkins[i].UpdateInfos();
            _currentSkins[i].SetZoom(index == i);
            // Test mode puts every tile back in the container in its original order and shows it
            // unlocked.
            if (DebugManager.Instance.TestModeEnabled) {
                _currentSkins[i].transform.SetParent(references.skinListContainer);
                _currentSkins[i].transform.SetSiblingIndex(i);
                _currentSkins[i].gameObject.SetActive(true);
                _currentSkins[i].SetUnlocked(true);
            }
            else if (!_currentSkins[i].Parameters.isDefaultSkin) {
                // Without achievements, non-default skins are only deactivated and stay in the
                // container.
                if (HoleLobbyManager.Instance.EnableAchievements) {
                    if (_currentSkins[i].Parameters.isEventSkin) {
                        if (PlayerData.Instance.IsSkinUnlocked(_currentSkins[i].Parameters.skinIndex)) {
                            _currentSkins[i].transform.SetParent(references.skinListContainer);
                            _currentSkins[i].gameObject.SetActive(true);
                        }
                        else {
                            // A locked event skin is moved under this object, so it drops out of
                            // the container's child indices and off the scroll.
                            _currentSkins[i].transform.SetParent(transform);
                            _currentSkins[i].gameObject.SetActive(false);
                        }
                    }
                    else {
                        _currentSkins[i].transform.SetParent(references.skinListContainer);
                        _currentSkins[i].gameObject.SetActive(true);
                    }

                    _currentSkins[i].SetUnlocked(PlayerData.Instance.IsSkinUnlocked(_currentSkins[i].Parameters.skinIndex));
                }
                else {
                    _currentSkins[i].gameObject.SetActive(false);
                }
            }
            else {
                // Default skins are always visible.
                _currentSkins[i].transform.SetParent(references.skinListContainer);
                _currentSkins[i].gameObject.SetActive(true);
            }
        }

        UISkinListElement selectedElement = _currentSkins[index];
        // Scrolls to the current skin only if its tile is visible. Its sibling index is its scroll
        // position, which can be lower than its list position.
        if (selectedElement.gameObject.activeSelf) {
            references.scrollSnap.MoveToIndex(selectedElement.transform.GetSiblingIndex());
        }
        // Starts flat and springs open vertically. Hide runs the reverse, whose end would
        // deactivate the list, so it is killed.
        transform.DOKill();
        transform.localScale = new Vector3(1, 0, 1);
        transform.DOScaleY(1, 0.3f).SetEase(Ease.OutBack);
        _isShown = true;

        // A wide screen (9:16 gives aspect 0.5625) shifts the quit button to x = 140. A tall
        // screen (9:19.5 gives about 0.46) hides it. An aspect of exactly 0.5 changes nothing.
        if (Camera.main.aspect > 0.5f && !HoleLobbyManager.Instance.DisableSkinPurchase && HoleLobbyManager.Instance.EnableSkinTrial) {
            references.QuitButton.anchoredPosition = new Vector2(140, references.QuitButton.anchoredPosition.y);
        } else if (Camera.main.aspect < 0.5f && !HoleLobbyManager.Instance.DisableSkinPurchase && HoleLobbyManager.Instance.EnableSkinTrial) {
            references.QuitButton.gameObject.SetActive(false);
        }
    }

    public void Hide() {
        // Cleared first so Update stops changing buttons and zoom while the list collapses.
        _isShown = false;
        for (int i = 0; i < _currentSkins.Count; i++) {
            _currentSkins[i].SetZoom(false);
        }
        // Deactivates the list only when the tween ends. Show kills this tween so a quick reopen
        // is not switched off.
        transform.DOScaleY(0, 0.3f).SetEase(Ease.InBack).OnComplete(() => gameObject.SetActive(false));
    }

    /// <summary>
    /// Takes a list position, not a skinIndex.
    /// </summary>
    public void SetSelectedSkin(int index) {
        // Index -1 or any index out of range unselects every tile.
        for (int i = 0; i < _currentSkins.Count; i++) {
            _currentSkins[i].SetSelected(index == i);
        }
    }

    /// <summary>
    /// b means the skin under the snap is unlocked. When b is true the four purchase or trial
    /// controls are all hidden.
    /// </summary>
    public void SetSelectButtonEnabled(bool b) {
        if (DebugManager.Instance.TestModeEnabled) {
            b = true;
        }

        references.selectButton.SetActive(b);
        if (!b) {
            // Scroll position to skinIndex, then to the tile, for that skin's trial flag and store
            // ID.
            int currentSkinIndex = GetSkinIndex(references.scrollSnap.CurrentIndex);
            bool isSkinAvailableForRVTrying = _skinsDictionary[currentSkinIndex].Parameters.isAvailableForRVTrying;
            // With purchase disabled, a locked skin offers either a video trial or a disabled
            // select button.
            if (HoleLobbyManager.Instance.DisableSkinPurchase) {
                if (isSkinAvailableForRVTrying && HoleLobbyManager.Instance.EnableSkinTrial && DalmevanSauce.IsRewardedVideoAvailable()) {
                    references.selectDisabledButton.SetActive(false);
                    references.IAPButton.SetActive(false);
                    references.rvTrialOnlyButton.SetActive(true);
                    references.rvAndIAPGroup.SetActive(false);
                }
                else {
                    references.selectDisabledButton.SetActive(true);
                    references.IAPButton.SetActive(false);
                    references.rvTrialOnlyButton.SetActive(false);
                    references.rvAndIAPGroup.SetActive(false);
                }
            }
            else {
                // With purchase enabled, a locked skin shows both trial and IAP, or IAP alone when
                // no video trial is possible.
                if (isSkinAvailableForRVTrying && HoleLobbyManager.Instance.EnableSkinTrial && DalmevanSauce.IsRewardedVideoAvailable()) {
                    references.selectDisabledButton.SetActive(false);
                    references.IAPButton.SetActive(false);
                    references.rvTrialOnlyButton.SetActive(false);
                    references.rvAndIAPGroup.SetActive(true);
                }
                else {
                    references.selectDisabledButton.SetActive(false);
                    references.IAPButton.SetActive(true);
                    references.rvTrialOnlyButton.SetActive(false);
                    references.rvAndIAPGroup.SetActive(false);
                }

                foreach (Text text in references.priceTags) {
                    text.text = DalmevanSauce.GetLocalizedProductPrice(_skinsDictionary[currentSkinIndex].Parameters.storeID);
                }
                // While IAPManager still lists this store ID as being bought, the buy buttons are
                // blocked and the loading markers replace the buying visuals.
                bool isCurrentlyBought =
                    IAPManager.Instance.CurrentlyBuying.Contains(_skinsDictionary[currentSkinIndex].Parameters.storeID);
                foreach (Button butt in references.buyButtons) {
                    butt.interactable = !isCurrentlyBought;
                }
                if (isCurrentlyBought) {
                    foreach (GameObject o in references.loadingInfos) {
                        o.SetActive(true);
                    }
                    foreach (GameObject o in references.BuyingObjects) {
                        o.SetActive(false);
                    }
                }
                else {
                    foreach (GameObject o in references.loadingInfos) {
                        o.SetActive(false);
                    }
                    foreach (GameObject o in references.BuyingObjects) {
                        o.SetActive(true);
                    }
                }
            }
        }
        else {
            references.selectDisabledButton.SetActive(false);
            references.IAPButton.SetActive(false);
            references.rvTrialOnlyButton.SetActive(false);
            references.rvAndIAPGroup.SetActive(false);
        }

    }

    void Update() {
        // Skipped while the container holds fewer than two children. Otherwise it runs every
        // frame, so button state follows unlocks and purchase progress without explicit refresh
        // calls.
        if (references.skinListContainer.childCount > 1 && _isShown) {
            int index = GetSkinIndex(references.scrollSnap.CurrentIndex);
            // IsSkinUnlocked is given a skinIndex here, not a list position.
            SetSelectButtonEnabled(PlayerData.Instance.IsSkinUnlocked(index));
            int currentIndex = references.scrollSnap.CurrentIndex;
            for (int i = 0; i < _currentSkins.Count; i++) {
                // Enlarges only the tile whose sibling index matches the snap position.
                _currentSkins[i].SetZoom(currentIndex == _currentSkins[i].transform.GetSiblingIndex());
            }
        }
    }

    /// <summary>
    /// Repeats Show's visibility pass after unlocks change. It leaves default skins, selection,
    /// zoom and info texts alone.
    /// </summary>
    public void UpdateSkinUnlocked() {
        for (int i = 0; i < _currentSkins.Count; i++) {
            if (DebugManager.Instance.TestModeEnabled) {
                _currentSkins[i].transform.SetParent(references.skinListContainer);
                _currentSkins[i].transform.SetSiblingIndex(i);
                _currentSkins[i].gameObject.SetActive(true);
                _currentSkins[i].SetUnlocked(true);
            }
            else if (!_currentSkins[i].Parameters.isDefaultSkin) {
                if (HoleLobbyManager.Instance.EnableAchievements) {
                    if (_currentSkins[i].Parameters.isEventSkin) {
                        if (PlayerData.Instance.IsSkinUnlocked(_currentSkins[i].Parameters.skinIndex)) {
                            _currentSkins[i].transform.SetParent(references.skinListContainer);
                            _currentSkins[i].gameObject.SetActive(true);
                        }
                        else {
                            _currentSkins[i].transform.SetParent(transform);
                            _currentSkins[i].gameObject.SetActive(false);
                        }
                    }
                    else {
                        _currentSkins[i].transform.SetParent(references.skinListContainer);
                        _currentSkins[i].gameObject.SetActive(true);
                    }

                    _currentSkins[i].SetUnlocked(PlayerData.Instance.IsSkinUnlocked(_currentSkins[i].Parameters.skinIndex));
                }
                else {
                    _currentSkins[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void CALLBACK_BUTTON_SelectSkin(ScrollSnap snap) {
        // index is a skinIndex; it is turned back into a list position for SetSelectedSkin.
        int index = GetSkinIndex(snap.CurrentIndex);
        if (PlayerData.Instance.IsSkinUnlocked(index) || DebugManager.Instance.TestModeEnabled) {
            SetSelectedSkin(SkinManager.Instance.Skins.FindIndex(s => s.skinIndex == index));
            // The app's current skin is set before HomeManager is told of the change.
            App.Instance.currentSkinIndex = index;
            HomeManager.Instance.OnChangeSkin();
            Hide();
        }
    }
    public void CALLBACK_BUTTON_BuySkin(ScrollSnap snap) {
        // Blocked at once on tap. Update then resets interactable every frame from
        // IAPManager.CurrentlyBuying.
        foreach (Button butt in references.buyButtons) {
            butt.interactable = false;
        }
        
        int skinIndex = GetSkinIndex(snap.CurrentIndex);
        IAPManager.Instance.Purchase(_skinsDictionary[skinIndex].Parameters.storeID);
    }

    public void CALLBACK_BUTTON_TrySkin(ScrollSnap snap) {
        // The snap argument is not read. The reward callback reads references.scrollSnap when the
        // video ends.
        DalmevanSauce.ShowRewardedVideo(WatchedSkinRewarded);
    }

    private void WatchedSkinRewarded(bool complete) {
        // Nothing happens for an incomplete video. Otherwise the skin under the snap when the
        // video ends is logged and started as a trial game.
        if (complete) {
            Hide();
            int index = GetSkinIndex(references.scrollSnap.CurrentIndex);
            AnalyticsManager.LogTrySkinRV(index);
            HoleLobbyManager.Instance.StartTrialGame(index);
        }
    }

	/// <summary>
	/// scrollIndex must be a valid child index of the container.
	/// </summary>
	public int GetSkinIndex(int scrollIndex)
	{
        return references.skinListContainer.GetChild(scrollIndex).GetComponent<UISkinListElement>().Parameters.skinIndex;
	}
}
