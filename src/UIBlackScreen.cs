/*
 * Activates the overlay and fades its black image from fully transparent to opaque over 0.2
 * seconds, then runs the given callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIBlackScreen : MonoBehaviour
{
    public Image blackImage;

    public void Show(TweenCallback onComplete)
    {
        gameObject.SetActive(true);
        blackImage.color = new Color(0, 0, 0, 0);
        blackImage.DOFade(1f, 0.2f).OnComplete(onComplete);
    }
}
