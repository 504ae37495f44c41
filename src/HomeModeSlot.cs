/*
 * One entry in the game mode list. SetGameMode stores the mode and fills in its text and icon,
 * SetZoom scales the slot to 1 or 0.9, and SetSelected switches between a filled and an outlined
 * look in the mode's colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeModeSlot : SnapScrollViewElement
{
    public Image backgroundImage;
    public Image iconImage;
    public Text titleText;
    public Text descriptionText;

    public GameObject selectedObject;

    /// <summary>
    /// SetSelected reads this field, so SetGameMode must run first.
    /// </summary>
    private GameModeParameters _currentModeParameters;

    public GameModeParameters CurrentModeParameters
    {
        get
        {
            return _currentModeParameters;
        }
    }

    public void SetGameMode(GameModeParameters modeParameters)
    {
        _currentModeParameters = modeParameters;

        titleText.text = LocalizationManager.GetTranslation(_currentModeParameters.title);
        descriptionText.text = LocalizationManager.GetTranslation(_currentModeParameters.description);
        iconImage.sprite = _currentModeParameters.icon;
    }

    public void SetZoom(bool state)
    {
        if (state)
        {         
            transform.localScale = Vector3.one;
        }
        else
        {
            // Slots that are not highlighted shrink to 90 %.
            transform.localScale = Vector3.one * 0.9f;
        }
    }

    public void SetSelected(bool state)
    {
        if (state)
        {
            titleText.color = Color.white;
            descriptionText.color = Color.white;

            backgroundImage.color = _currentModeParameters.color;
            iconImage.color = Color.white;

            selectedObject.SetActive(true);
        }
        else
        {
            // The unselected look inverts the selected one: mode-coloured text and icon on a black
            // background.
            titleText.color = _currentModeParameters.color;
            descriptionText.color = _currentModeParameters.color;

            backgroundImage.color = Color.black;
            iconImage.color = _currentModeParameters.color;

            selectedObject.SetActive(false);
        }
    }
}
