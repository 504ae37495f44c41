/*
 * Makes a horizontal ScrollRect snap to its child elements. When a drag starts, it records the
 * element nearest the content position. When the drag ends, the view tweens to the nearest
 * element. If the drag stayed nearest the same element but moved further than the sensitivity, it
 * steps one element instead. The chosen index is reported through OnElementHighlighted, and
 * children are gathered again each time the component is enabled.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

# pragma warning disable 0649

[RequireComponent(typeof(ScrollRect))]
public class SnapScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public class UnityEventInt : UnityEvent<int> { }
    
    private ScrollRect _scrollView;
    private float _startDragPosition;
    private float _endDragPosition;
    private int _currentIndex;

    private List<SnapScrollViewElement> _elementsList;

    public float sensitivity = 30;
    
    public UnityEventInt OnElementHighlighted = new UnityEventInt();

    private void Awake()
    {
        _scrollView = GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        _elementsList = new List<SnapScrollViewElement>(GetComponentsInChildren<SnapScrollViewElement>());
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _startDragPosition = _scrollView.content.anchoredPosition.x;

        _currentIndex = GetClosestElement(_startDragPosition);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _endDragPosition = _scrollView.content.anchoredPosition.x;

        var newIndex = GetClosestElement(_endDragPosition);

        // Example: with sensitivity 30, start x 0 and end x -40 while still closest to index 2,
        // diff is -40, so the index becomes 3. Dragging the content left advances.
        if (newIndex == _currentIndex)
        {
            var diff = _endDragPosition - _startDragPosition;
            if(diff < -sensitivity)
            {
                newIndex++;
            }
            else if(diff > sensitivity)
            {
                newIndex--;
            }
        }

        _currentIndex = newIndex;
        // The clamp keeps a step past the first or last element on that element.
        _currentIndex = Mathf.Clamp(_currentIndex, 0, (_elementsList.Count - 1));
        // Killing running tweens first stops an earlier snap from fighting the new one.
        _scrollView.content.DOKill();
        _scrollView.content.DOAnchorPosX(_elementsList[_currentIndex].XPosition, .2f);

        OnElementHighlighted.Invoke(_currentIndex);
    }

    private int GetClosestElement(float position)
    {
        // Returns -1 when there are no elements. Ties keep the lower index, because only a
        // strictly smaller distance replaces the current one.
        var closestIndex = -1;
        var distance = 0f;
        for (int i = 0; i < _elementsList.Count; i++)
        {
            if (closestIndex < 0 || Mathf.Abs(_elementsList[i].XPosition - position) < distance)
            {
                closestIndex = i;
                distance = Mathf.Abs(_elementsList[i].XPosition - position);
            }
        }

        return closestIndex;
    }
}
