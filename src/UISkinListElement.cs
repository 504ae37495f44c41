/*
 * A single skin tile. It holds its SkinParameters and shows the tinted icon, the selection marker
 * and a normal or enlarged scale. When enlarged with achievements or test mode on, it opens an
 * info popup describing the skin's achievement. UpdateInfos fills that popup and caches the
 * achievement that SetZoom checks. _infoPopupTween is set only while the popup's close animation
 * runs, which is how SetZoom tells a closing popup from an open one. SetParameters must be called
 * before UpdateInfos.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UISkinListElement : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public Image circleImage;
        public GameObject selectedObject;
        public Canvas canvas;

        [Header("Infos")]
        public GameObject infoPopupObject;
        public Text infoUnlockText;
        public GameObject progressionObject;
        public Image progressionBarImage;
        public Text progressionText;
        public GameObject bestObject;
        public Text bestText;
    }

    [SerializeField]
    public EditorReferences references;

    private SkinParameters _parameters;

    private Achievement _achievement;
    private Tween _infoPopupTween;
    /// <summary>
    /// Kept so SetUnlocked(true) can restore the skin colour after a locked tile has been darkened.
    /// </summary>
    private Color _currentColor;
    
    public UISkinListElement()
    {
        references = new EditorReferences();
        // White leaves the icon untinted until SetColor is called.
        _currentColor = Color.white;
    }

    public SkinParameters Parameters
    {
        get { return _parameters; }
    }

    public void SetSprite(Sprite s)
    {
        references.circleImage.sprite = s;
    }

    public void SetColor(Color c)
    {
        _currentColor = c;
        references.circleImage.color = c;
    }

    public void SetSelected(bool s)
    {
        references.selectedObject.SetActive(s);
    }

    public void SetZoom(bool s)
    {
        if (s)
        {
            // The enlarged tile is at full scale and draws at sorting order 10, above its
            // neighbours at 1.
            transform.localScale = Vector3.one;
            references.canvas.sortingOrder = 10;
            if (HoleLobbyManager.Instance.EnableAchievements || DebugManager.Instance.TestModeEnabled)
            {
                // Opens when the popup is hidden or still closing. An open, settled popup is left
                // alone, so repeated calls each frame do not restart it.
                if (!references.infoPopupObject.activeSelf || _infoPopupTween != null)
                {
                    if (_achievement == null)
                    {
                        // Loads the achievement lazily if UpdateInfos has not cached one.
                        UpdateInfos();
                    }
                    if (_achievement)
                    {
                        references.infoPopupObject.SetActive(true);
                        // Stops the close tween so its completion cannot deactivate the reopened
                        // popup.
                        _infoPopupTween.Kill();
                        _infoPopupTween = null;
                        references.infoPopupObject.transform.localScale = new Vector3(1, 0, 1);
                        references.infoPopupObject.transform.DOScaleY(1, 0.2f).SetEase(Ease.OutBack);
                    }
                }
            }
        }
        else
        {
            // Other tiles shrink to 0.75 of full size.
            transform.localScale = Vector3.one * 0.75f;
            references.canvas.sortingOrder = 1;
            if (HoleLobbyManager.Instance.EnableAchievements || DebugManager.Instance.TestModeEnabled)
            {
                // Starts closing only an open popup that is not already closing.
                if (references.infoPopupObject.activeSelf && _infoPopupTween == null)
                {
                    if (_infoPopupTween != null)
                    {
                        _infoPopupTween.Kill();
                    }
                    // Kills any opening tween on the popup before scaling it to zero.
                    references.infoPopupObject.transform.DOKill();
                    _infoPopupTween = references.infoPopupObject.transform.DOScaleY(0, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            references.infoPopupObject.SetActive(false);
                            _infoPopupTween = null;
                        }
                    );
                }
            }
        }
    }

    public void SetUnlocked(bool s)
    {
        if (s) {
            references.circleImage.color = _currentColor;
        }
        else if (HoleLobbyManager.Instance.DisableSkinPurchase && !HoleLobbyManager.Instance.EnableSkinTrial) {
            // A locked tile is pure black when neither purchase nor trial can unlock it. Otherwise
            // it is dark grey (0.1568627 × 255 = 40 per channel).
            references.circleImage.color = new Color(0, 0, 0, 1f);
        }
        else
        {
            references.circleImage.color = new Color(0.1568627f, 0.1568627f, 0.1568627f, 1f);
        }
    }

    public void SetParameters(SkinParameters parameters)
    {
        _parameters = parameters;
        references.infoPopupObject.SetActive(false);
    }

    public void UpdateInfos()
    {
        // With achievements off, nothing is cached or written, so SetZoom never opens the popup.
        if (HoleLobbyManager.Instance.EnableAchievements) {
            _achievement = AchievementManager.Instance.GetAchievementForSkin(_parameters.skinIndex);
            if (_achievement != null) {
                references.infoUnlockText.text = _achievement.GetDescription();
                references.progressionObject.SetActive(false);
                references.bestObject.SetActive(false);
                if (_achievement.hasProgression) {
                    references.progressionObject.SetActive(true);
                    // Fill is current over objective, so 3 of 10 gives 0.3 and the label "3 / 10".
                    references.progressionBarImage.fillAmount = (float) _achievement.GetCurrentState() /
                                                                _achievement.GetObjective();
                    references.progressionText.text = $"{_achievement.GetCurrentState()} / {_achievement.GetObjective()}";
                    
                    references.progressionBarImage.color = _parameters.mainColor;
                    references.progressionText.color = _parameters.mainColor;
                }
                else if (_achievement.hasBestScore) {
                    references.bestObject.SetActive(true);
                    references.bestText.text = $"{LocalizationManager.GetTranslation("TXT_GAME_BEST").ToUpper()} {_achievement.GetBest()}";
                    references.bestText.color = _parameters.mainColor;
                }
            }
        }
    }

    private void HideInfoPopup()
    {
        references.infoPopupObject.SetActive(false);
        _infoPopupTween = null;
    }
}
