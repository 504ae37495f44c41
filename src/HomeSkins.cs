/*
 * Drives the skins popup on the home screen. Start clones one HomeSkinSlot per skin, skipping
 * event skins the player hasn't unlocked. It then spaces the slots along the scroll content and
 * listens for the snap scroll view's highlight event. Opening the popup marks the current skin,
 * greys out locked ones, jumps the content to the current skin and clears the new-skin badge.
 * Highlighting a slot zooms it and shows either Select or Buy. _currentSelectedSkin holds the
 * highlighted position in _slotList for the select callback, and _canClosePopup blocks closing
 * until the open animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class HomeSkins : MonoBehaviour {
   [Header("Home")]
   public RectTransform buttonTransfrom;

   [Header("Popup")]
   public GameObject skinsPopupObject;
   public RectTransform skinContentTransform;
   public ScrollRect scrollView;
   public HomeSkinSlot slotPrefab;
   public GameObject selectSkinButton;
   public GameObject buySkinButton;

   public GameObject newSkinNotificationObject;

   // Privates
   private int _currentSelectedSkin;
   /// <summary>
   /// Purchase component on the buy button; its ProductId is retargeted to each highlighted skin's
   /// store ID.
   /// </summary>
   private UIInApp buySkinInApp;
   private List<HomeSkinSlot> _slotList = new List<HomeSkinSlot>();
   private Tween _displayTween;

   private bool _canClosePopup;

   private void Awake() {
      // The popup starts hidden and is shown only by CALLBACK_BUTTON_OpenSkins.
      skinsPopupObject.SetActive(false);
   }

   private void Start() {
      // The prefab's width is used as the distance between neighbouring slots.
      float slotSize = slotPrefab.GetComponent<RectTransform>().rect.width;

      foreach (SkinParameters skinParams in SkinManager.Instance.Skins) {
         // Test Event
         if (skinParams.eventName != SkinParameters.CSVEventName.None && !PlayerData.Instance.IsSkinUnlocked(skinParams.skinIndex)) {
            continue;
         }

         // Clones go under the prefab's parent, and the prefab itself is never added to _slotList.
         HomeSkinSlot newSlot = Instantiate(slotPrefab, slotPrefab.transform.parent);
         newSlot.gameObject.SetActive(true);
         newSlot.SetParameters(skinParams);

         Achievement achievement = AchievementManager.Instance.GetAchievementForSkin(skinParams.skinIndex);
         if (achievement) {
            newSlot.SetAchievement(achievement);
         }

         _slotList.Add(newSlot);
      }

      for (int i=0; i<_slotList.Count; i++) {
         // Positions are centred on zero. With 3 slots of width 100, pX is -100, 0 and 100, and
         // each slot stores the negated value (100, 0, -100). That stored value is later written
         // as the content's anchored X.
         float pX = -slotSize * (_slotList.Count - 1) / 2 + i * slotSize;
         _slotList[i].SetXPosition(Mathf.RoundToInt(-pX));
      }
      SnapScrollView snapScrollView = scrollView.GetComponent<SnapScrollView>();
      snapScrollView.OnElementHighlighted.AddListener(OnSkinHighlighted);

      // The badge mirrors App.Instance.hasUnlockedSkin, and opening the popup clears both.
      newSkinNotificationObject.SetActive(App.Instance.hasUnlockedSkin);

      buySkinInApp = buySkinButton.GetComponent<UIInApp>();
   }

   public void DisplayWithAnimation(bool state) {
      // Killing the previous tween lets a show and a hide interrupt each other; the button slides
      // to X 0 to show and to -120 to hide.
      if (_displayTween != null) {
         _displayTween.Kill();
      }

      if (state) {
         _displayTween = buttonTransfrom.DOAnchorPosX(0, 0.2f).SetEase(Ease.OutBack);
      } else {
         _displayTween = buttonTransfrom.DOAnchorPosX(-120, 0.2f);
      }
   }

   private void OnSkinHighlighted(int index) {
      // index is a position in _slotList, not a skin index. The select callback maps it back
      // through that slot's parameters.
      _currentSelectedSkin = index;
      for (int i=0; i<_slotList.Count; i++) {
         bool state = i == index;

         HomeSkinSlot currentSlot = _slotList[i];
         currentSlot.SetZoom(state);

         if (state) {
            SkinParameters skinParams = currentSlot.CurrentParameters;
            bool hasUnlockedSkin = PlayerData.Instance.IsSkinUnlocked(skinParams.skinIndex);

            selectSkinButton.SetActive(hasUnlockedSkin);
            buySkinButton.SetActive(!hasUnlockedSkin);
            // The product ID is set even when the buy button is hidden, so it always matches the
            // highlighted skin.
            buySkinInApp.ProductId = skinParams.storeID;
         }
      }
   }

   public void CALLBACK_BUTTON_OpenSkins() {
      // Empêche d'appuyer avant la fin de l'animation
      _canClosePopup = false;

      skinsPopupObject.SetActive(true);

      for (int i=0; i<_slotList.Count; i++) {
         HomeSkinSlot skinSlot = _slotList[i];
         bool state = skinSlot.CurrentParameters.skinIndex == App.Instance.currentSkinIndex;

         skinSlot.SetSelected(state);
         skinSlot.SetUnlocked(PlayerData.Instance.IsSkinUnlocked(skinSlot.CurrentParameters.skinIndex));

         if (state) {
            // The content jumps to this slot's offset without animation, and the handler is then
            // called directly to zoom the slot and set the buttons.
            scrollView.content.anchoredPosition = new Vector3(skinSlot.XPosition, 0);
            OnSkinHighlighted(i);
         }
      }

      if (App.Instance.hasUnlockedSkin) {
         App.Instance.hasUnlockedSkin = false;
         newSkinNotificationObject.SetActive(App.Instance.hasUnlockedSkin);
      }

      // The content grows from zero height after a 0.2 s delay, so closing is allowed about 0.4 s
      // after opening.
      skinContentTransform.localScale = new Vector3(1, 0, 1);
      skinContentTransform.DOScaleY(1.0f, 0.2f).SetDelay(0.2f).OnComplete(() => {
         _canClosePopup = true;
      });
      HomeManager.Instance.DisplayHomeUI(false);
   }

   public void CALLBACK_BUTTON_CloseSkins() {
      // Clicks are ignored while opening and after a close has started, because the flag stays
      // false until the next open completes.
      if (!_canClosePopup) {
         return;
      }
      _canClosePopup = false;

      skinContentTransform.localScale = new Vector3(1, 1, 1);
      // The home UI returns only once the popup has fully shrunk and been hidden.
      skinContentTransform.DOScaleY(0.0f, 0.2f).OnComplete(() => { 
         skinsPopupObject.SetActive(false);
         HomeManager.Instance.DisplayHomeUI(true);
      });
   }

   public void CALLBACK_BUTTON_SelectSkin() {
      // Uses the list position from the latest highlight; the select button is shown only when
      // that skin is unlocked.
      App.Instance.currentSkinIndex = _slotList[_currentSelectedSkin].CurrentParameters.skinIndex;
      HomeManager.Instance.OnChangeSkin();

      for (int i=0; i<_slotList.Count; i++) {
         HomeSkinSlot skinSlot = _slotList[i];
         bool state = skinSlot.CurrentParameters.skinIndex == App.Instance.currentSkinIndex;

         skinSlot.SetSelected(state);

         if (state) {
            // Any running content tween is killed so that this 0.2 s slide to the chosen slot
            // takes over.
            scrollView.content.DOKill();
            scrollView.content.DOAnchorPosX(skinSlot.XPosition, 0.2f);
            OnSkinHighlighted(i);
         }
      }

   }

   /// <summary>
   /// Matches slots by store ID and unlocks every match. The buttons switch to Select without
   /// checking which slot is highlighted.
   /// </summary>
   public void OnSkinPurchaseComplete(string id) {
      foreach (HomeSkinSlot skinSlot in _slotList) {
         if (skinSlot.CurrentParameters.storeID == id) {
            skinSlot.SetUnlocked(true);
            selectSkinButton.SetActive(true);
            buySkinButton.SetActive(false);

            DalmevanServiceLocator.Analytics.LogBuySkin(skinSlot.CurrentParameters.skinIndex);
         }
      }
   }
}
