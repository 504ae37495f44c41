/*
 * Death screen: Show activates it, fades its content in over 0.2 seconds and turns on camera
 * grayscale, while Hide deactivates it at once and turns grayscale off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIDeath : MonoBehaviour
{
    public CanvasGroup contentGroup;
    public Text killerText;

    public void Show()
    {
        gameObject.SetActive(true);
        contentGroup.alpha = 0;
        contentGroup.DOFade(1f, 0.2f);

        // Grayscale is toggled only when a CameraManager instance exists.
        if (CameraManager.Instance)
        {
            CameraManager.Instance.ToggleGrayscale(true);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        if (CameraManager.Instance)
        {
            CameraManager.Instance.ToggleGrayscale(false);
        }
    }

    public void SetKillerName(string pseudo, Color color)
    {
        // Wraps the name in a rich-text color tag built from the color's RGB hex, then inserts it
        // into the localized format string.
        killerText.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_EATEN_BY"), string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(color), pseudo));
    }

    public void SetRespawnDelay(float remainingTime)
    {
    }
}
