/*
 * Runs a three-card map carousel around MapManager's current map index, with a fourth buffer card
 * used during slides. Each arrow button kills running tweens, loads the map two steps away into
 * the buffer and tweens every card one slot over. When the buffer's scale tween ends, the
 * neighbour that moved to the centre becomes MapManager's current map, and OnMapTransitionComplete
 * reloads all three cards for the new index and snaps them back to fixed slots. The lobby
 * background follows the centre card at start and after each slide.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class UIMaps : MonoBehaviour
{
    #region References

    [Serializable]
    public class EditorReferences
    {
        [Header("Caroussel")]
        public UIMapElement previousMap;
        public UIMapElement currentMap;
        public UIMapElement nextMap;
        /// <summary>
        /// The buffer brings the map two steps away into view while the other cards shift.
        /// </summary>
        public UIMapElement bufferMap;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    #endregion

    #region Core methods

    public const float TRANSITION_DURATION = 0.2f;

    void Start()
    {
        // Neighbours at index - 1 and index + 1 are asked of GetMapAtIndex directly, so handling
        // of indices past either end rests with GetMapAtIndex.
        var index = MapManager.Instance.GetCurrentMapIndex();
        references.previousMap.SetParameters(MapManager.Instance.GetMapAtIndex(index -1));
        references.previousMap.SetFocus(false);
        references.currentMap.SetParameters(MapManager.Instance.GetMapAtIndex(index));
        references.currentMap.SetFocus(true);
        references.nextMap.SetParameters(MapManager.Instance.GetMapAtIndex(index+1));
        references.nextMap.SetFocus(false);

        HoleLobby.Instance.SetBackgroundMap(references.currentMap.CurrentParameters.id);
    }

    public void CALLBACK_BUTTON_OnPreviousMap()
    {
        // Killing the rect tweens first also drops an earlier slide's completion callback, so two
        // slides never finish on top of each other.
        KillAllTweens();

        references.bufferMap.SetParameters(MapManager.Instance.GetMapAtIndex(MapManager.Instance.GetCurrentMapIndex() - 2));
        references.bufferMap.rectTransform.localScale = Vector3.zero;
        // The buffer waits at the left slot at zero scale and grows to the side-card scale of 0.6
        // as the new previous card.
        references.bufferMap.rectTransform.anchoredPosition = new Vector2(-50, 0);

        // The left card grows to full size at the centre, the centre card shrinks into the right
        // slot, and the right card shrinks away in place.
        references.previousMap.rectTransform.DOScale(1.0f, TRANSITION_DURATION);
        references.previousMap.rectTransform.DOAnchorPosX(0.0f, TRANSITION_DURATION);
        references.previousMap.TweenFocus(true);

        references.currentMap.rectTransform.DOScale(0.6f, TRANSITION_DURATION);
        references.currentMap.rectTransform.DOAnchorPosX(50.0f, TRANSITION_DURATION);
        references.currentMap.ShowUnlockInfos(false);
        references.currentMap.TweenFocus(false);

        references.nextMap.rectTransform.DOScale(0.0f, TRANSITION_DURATION);
        references.nextMap.rectTransform.DOAnchorPosX(50.0f, TRANSITION_DURATION);
        
        // Only the buffer's tween carries the completion; every slide tween uses
        // TRANSITION_DURATION, so they end together.
        references.bufferMap.rectTransform.DOScale(0.6f, TRANSITION_DURATION).OnComplete(() =>
        {
            HoleLobbyManager.Instance.EnableMapSelector = true;
            // Example: from index 4 the cards hold maps 3, 4 and 5 and the buffer holds map 2;
            // here map 3, now in the centre card, becomes the current map.
            MapManager.Instance.CurrentMapId = references.previousMap.CurrentParameters.id;
            OnMapTransitionComplete();
        });
    }

    public void CALLBACK_BUTTON_OnNextMap()
    {
        KillAllTweens();

        references.bufferMap.SetParameters(MapManager.Instance.GetMapAtIndex(MapManager.Instance.GetCurrentMapIndex() + 2));
        references.bufferMap.rectTransform.localScale = Vector3.zero;
        // Mirror of the previous-map slide: the buffer waits at the right slot instead.
        references.bufferMap.rectTransform.anchoredPosition = new Vector2(50.0f, 0);

        references.previousMap.rectTransform.DOScale(0.0f, TRANSITION_DURATION);
        references.previousMap.rectTransform.DOAnchorPosX(-50.0f, TRANSITION_DURATION);

        references.currentMap.rectTransform.DOScale(0.6f, TRANSITION_DURATION);
        references.currentMap.rectTransform.DOAnchorPosX(-50.0f, TRANSITION_DURATION);
        references.currentMap.ShowUnlockInfos(false);
        references.currentMap.TweenFocus(false);

        references.nextMap.rectTransform.DOScale(1.0f, TRANSITION_DURATION);
        references.nextMap.rectTransform.DOAnchorPosX(0.0f, TRANSITION_DURATION);
        references.nextMap.TweenFocus(true);
        
        references.bufferMap.rectTransform.DOScale(0.6f, TRANSITION_DURATION).OnComplete(() =>
        {
            HoleLobbyManager.Instance.EnableMapSelector = true;
            MapManager.Instance.CurrentMapId = references.nextMap.CurrentParameters.id;
            OnMapTransitionComplete();
        });
    }

    private void OnMapTransitionComplete()
    {
        // Card contents are reloaded so each card object can return to its home slot, which keeps
        // the previous, current and next references tied to fixed positions.
        KillAllTweens();

        var index = MapManager.Instance.GetCurrentMapIndex();
        references.previousMap.SetParameters(MapManager.Instance.GetMapAtIndex(index - 1));
        references.currentMap.SetParameters(MapManager.Instance.GetMapAtIndex(index));
        references.nextMap.SetParameters(MapManager.Instance.GetMapAtIndex(index+1));
        
        // The buffer goes back to hidden at the centre, ready for the next slide.
        references.bufferMap.rectTransform.localScale = Vector3.zero;
        references.bufferMap.rectTransform.anchoredPosition = Vector2.zero;

        references.previousMap.rectTransform.localScale = Vector3.one * 0.6f;
        references.previousMap.rectTransform.anchoredPosition = new Vector2(-50, 0);
        // SetFocus snaps the focus filters and refreshes lock badges and popups for the maps the
        // cards now hold.
        references.previousMap.SetFocus(false);

        references.nextMap.rectTransform.localScale = Vector3.one * 0.6f;
        references.nextMap.rectTransform.anchoredPosition = new Vector2(50, 0);
        references.nextMap.SetFocus(false);

        references.currentMap.rectTransform.localScale = Vector3.one;
        references.currentMap.rectTransform.anchoredPosition = Vector2.zero;
        references.currentMap.SetFocus(true);

        HoleLobby.Instance.SetBackgroundMap(references.currentMap.CurrentParameters.id);
    }

    private void KillAllTweens()
    {
        references.bufferMap.rectTransform.DOKill();
        references.previousMap.rectTransform.DOKill();
        references.nextMap.rectTransform.DOKill();
        references.currentMap.rectTransform.DOKill();
    }

    /// <summary>
    /// Reapplies the resting focus states without moving any card; a centre card that is locked but
    /// already reachable unlocks here.
    /// </summary>
    public void UpdateFocus()
    {
        references.previousMap.SetFocus(false);
        references.nextMap.SetFocus(false);
        references.currentMap.SetFocus(true);
    }

    #endregion
}
