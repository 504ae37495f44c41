/*
 * A singleton banner that slides down from the top to announce an unlocked skin, a purchased skin
 * or an animal capture. showingSkinUnlock is a busy flag shared by all three kinds. While a banner
 * plays, skin requests are queued in toShowSkinList, bought ones are also noted in boughtSkins,
 * and animal notices are dropped. Each banner's sequence clears the flag when it ends and starts
 * the first queued skin, so the queue drains one banner at a time. Instance is set in Awake.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UISkinNotification : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        [Header("Skin")]
        public GameObject normalNotif;
        public RectTransform skinNotification;
        public Image skinIcon;
        public Text unlockTitleText;
        public Text unlockConditionText;
        public Transform unlockCheckTransform;
        [Header("Animal")]
        public GameObject animalNotif;
        public RectTransform animalNotification;
        public Text animalNameText;
        public Image animalProgressImage;
    }

    /// <summary>
    /// A captured animal and the share (0 to 1) of the map's animals captured with it.
    /// </summary>
    public class NotificationContentAnimal
    {
        public string animalName;
        public float ratio;

        public NotificationContentAnimal(string animalName, float ratio)
        {
            this.animalName = animalName;
            this.ratio = ratio;
        }
    }

    /// <summary>
    /// The last instance to wake replaces any earlier one.
    /// </summary>
    public static UISkinNotification Instance = null;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    /// <summary>
    /// First in, first out: index 0 is shown next.
    /// </summary>
    private List<SkinParameters> toShowSkinList = new List<SkinParameters>();
    /// <summary>
    /// Marks which queued skins get the purchase text. Remove takes out one entry, so a skin queued
    /// twice as bought keeps its mark for the second entry.
    /// </summary>
    private List<SkinParameters> boughtSkins = new List<SkinParameters>();
    
    private bool showingSkinUnlock = false;

    private void Awake()
    {
        Instance = this;
    }
    
    public void SkinUnlocked(SkinParameters skin, bool bought = false)
    {
        // With nothing on screen the banner plays at once; otherwise the skin waits in the queue.
        if (!showingSkinUnlock)
        {
            if (bought) {
                ShowBuyNotification(skin);
            }
            else {
                ShowNotification(skin);
            }
        }
        else
        {
            if (bought) {
                boughtSkins.Add(skin);
            }
            toShowSkinList.Add(skin);
        }
    }
    
    private void ShowNotification(SkinParameters skin)
    {
        gameObject.SetActive(true);
        references.normalNotif.SetActive(true);
        references.animalNotif.SetActive(false);
        if (!showingSkinUnlock)
        {
            // Starts off screen at y = 300 and slides to 100 in 0.5 s. After 0.3 s the check pops
            // in over 0.2 s, and after 1.5 s the banner slides back up in 0.3 s: 2.8 s in all.
            references.skinNotification.anchoredPosition = new Vector2(0, 300);
            references.unlockCheckTransform.localScale = Vector3.zero;
            showingSkinUnlock = true;
            references.skinIcon.sprite = skin.skinIcon;
            references.unlockTitleText.color = skin.mainColor;
            // Needs an achievement for the skin; a null result would throw here.
            Achievement a = AchievementManager.Instance.GetAchievementForSkin(skin.skinIndex);
            references.unlockConditionText.text = a.GetDescription();
            DOTween.Sequence().Append(references.skinNotification.DOAnchorPosY(100, 0.5f).SetEase(Ease.OutBack))
                                .AppendInterval(0.3f)
                                .Append(references.unlockCheckTransform.DOScale(1f, 0.2f).SetEase(Ease.OutBack))
                                .AppendInterval(1.5f)
                                .Append(references.skinNotification.DOAnchorPosY(300, 0.3f).SetEase(Ease.InBack))
                                .OnComplete(() =>
                                    {
                                        showingSkinUnlock = false;
                                        if (toShowSkinList.Count > 0) {
                                            // The next banner starts before the RemoveAt. It sets
                                            // the flag and builds its sequence without touching
                                            // the list, so the entry removed is still the one just
                                            // shown.
                                            if (boughtSkins.Contains(toShowSkinList[0])) {
                                                ShowBuyNotification(toShowSkinList[0]);
                                                boughtSkins.Remove(toShowSkinList[0]);
                                            }
                                            else {
                                                ShowNotification(toShowSkinList[0]);
                                            }
                                            toShowSkinList.RemoveAt(0);
                                        }
                                    }
                                );
        }
    }
    
    private void ShowBuyNotification(SkinParameters skin)
    {
        gameObject.SetActive(true);
        references.normalNotif.SetActive(true);
        references.animalNotif.SetActive(false);
        if (!showingSkinUnlock)
        {
            references.skinNotification.anchoredPosition = new Vector2(0, 300);
            references.unlockCheckTransform.localScale = Vector3.zero;
            showingSkinUnlock = true;
            references.skinIcon.sprite = skin.skinIcon;
            references.unlockTitleText.color = skin.mainColor;
            // Same timing as an unlock banner, with a fixed thank-you line in place of the
            // achievement description, so no achievement is needed.
            references.unlockConditionText.text = "Thank you for your purchase!";
            DOTween.Sequence().Append(references.skinNotification.DOAnchorPosY(100, 0.5f).SetEase(Ease.OutBack))
                                .AppendInterval(0.3f)
                                .Append(references.unlockCheckTransform.DOScale(1f, 0.2f).SetEase(Ease.OutBack))
                                .AppendInterval(1.5f)
                                .Append(references.skinNotification.DOAnchorPosY(300, 0.3f).SetEase(Ease.InBack))
                                .OnComplete(() =>
                                    {
                                        showingSkinUnlock = false;
                                        if (toShowSkinList.Count > 0) {
                                            if (boughtSkins.Contains(toShowSkinList[0])) {
                                                ShowBuyNotification(toShowSkinList[0]);
                                                boughtSkins.Remove(toShowSkinList[0]);
                                            }
                                            else {
                                                ShowNotification(toShowSkinList[0]);
                                            }
                                            toShowSkinList.RemoveAt(0);
                                        }
                                    }
                                );
        }
    }

    public void ShowNotification(NotificationContentAnimal content)
    {
        // Dropped, not queued, while any banner is on screen.
        if (showingSkinUnlock) {
            return;
        }
        gameObject.SetActive(true);
        references.normalNotif.SetActive(false);
        references.animalNotif.SetActive(true);
        references.animalNotification.anchoredPosition = new Vector2(0, 300);
        showingSkinUnlock = true;
        // The translated capture text is used as a format string with the translated animal name
        // as its argument.
        references.animalNameText.text = $"{string.Format(LocalizationManager.GetTranslation("TXT_SKIN_ZOO_ESCAPE_CAPTURE"), LocalizationManager.GetTranslation(content.animalName))}";
        references.animalProgressImage.fillAmount = content.ratio;
        // Shorter than a skin banner, with no check mark: 0.5 s in, a 1.5 s hold and 0.3 s out.
        DOTween.Sequence().Append(references.animalNotification.DOAnchorPosY(100, 0.5f).SetEase(Ease.OutBack))
            .AppendInterval(1.5f)
            .Append(references.animalNotification.DOAnchorPosY(300, 0.3f).SetEase(Ease.InBack))
            .OnComplete(() =>
                {
                    showingSkinUnlock = false;
                    // Queued skins resume after an animal banner as well.
                    if (toShowSkinList.Count > 0) {
                        if (boughtSkins.Contains(toShowSkinList[0])) {
                            ShowBuyNotification(toShowSkinList[0]);
                            boughtSkins.Remove(toShowSkinList[0]);
                        }
                        else {
                            ShowNotification(toShowSkinList[0]);
                        }
                        toShowSkinList.RemoveAt(0);
                    }
                }
            );
    }
}
