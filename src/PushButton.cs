/*
 * Moves a button's visual child between a raised and a pressed anchored position as the pointer
 * goes down and up, giving a push effect. The press is ignored while the Button is not
 * interactable, and the raised position is restored on enable.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

# pragma warning disable 0649

[RequireComponent(typeof(Button))]
public class PushButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Serializable]
    public class EditorReferences
    {
        public RectTransform buttonTransform;
        
        public Vector2 upPosition = new Vector2(0, 16);
        public Vector2 downPosition = new Vector2(0, 9);
    }

    private Button _button;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Resets to the raised position so a button disabled mid-press does not reappear pressed.
        OnTouchRelease();
    }

    private void OnTouchPress()
    {
        if (!_button.interactable) return;
        
        references.buttonTransform.anchoredPosition = references.downPosition;
    }

    private void OnTouchRelease()
    {
        references.buttonTransform.anchoredPosition = references.upPosition;
    }

    #region Registered Events
    public void OnPointerDown(PointerEventData eventData)
    {
        OnTouchPress();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnTouchRelease();
    }
    #endregion

}
