/*
 * Hides the tutorial panel at startup. Show makes it fully visible, then fades it out over 0.3 s
 * after a 4 s delay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

# pragma warning disable 0649

public class UITutorial : MonoBehaviour
{
    public CanvasGroup content;

    private void Awake()
    {
        content.gameObject.SetActive(false);
    }

    public void Show()
    {
        content.gameObject.SetActive(true);
        content.alpha = 1;
        
        content.DOFade(0, .3f).SetDelay(4);
    }
}
