/*
 * Shows the remaining match time and the end-of-game message. Above 5 seconds a small popup scales
 * in and hides itself 3 s later; from 5 down a danger panel scales in once and then only its
 * "00:0N" text updates. TimeOut, Eaten and Victory reuse the danger panel with a localized message
 * and a fade image.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class UIRemainingTime : MonoBehaviour 
{
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private void Awake()
    {
        references.normalObject.gameObject.SetActive(false);
        references.dangerObject.gameObject.SetActive(false);
        references.dangerFade.gameObject.SetActive(false);
    }

	public void ShowRemainingTime(int sec)
	{
        if (sec > 5)
        {
            references.normalObject.gameObject.SetActive(true);
            // Killing the running tween without completing it keeps a pending Hide tween from
            // deactivating the popup, and cancelling the Invoke restarts the 3 s timer, so each
            // new call keeps the popup up.
            references.normalObject.DOKill(false);
            CancelInvoke("Hide");

            references.normalText.text = string.Format("{0}{1}", sec, LocalizationManager.GetTranslation("TXT_GAME_SECOND"));

            references.normalObject.localScale = Vector3.zero;
            references.normalObject.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
            Invoke("Hide", 3f);
        }
        else
        {

            // Only the first danger call animates in; later seconds just rewrite the text.
            if(references.dangerObject.gameObject.activeSelf == false)
            {
                references.dangerObject.gameObject.SetActive(true);
                references.dangerObject.localScale = Vector3.zero;
                references.dangerObject.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
            }

            // The fixed "00:0" prefix fits the single digits reached here, e.g. 3 shows "00:03".
            references.dangerText.text = string.Format("00:0{0}", sec);
        }
	}

    public void Hide()
    {
        references.normalObject.DOScale(0f, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            references.normalObject.gameObject.SetActive(false);
        });
    }

    public void TimeOut()
    {
        ShowEndMessage("TXT_GAME_OVER_TIME_OUT");
    }

    public void Eaten()
    {
        ShowEndMessage("TXT_GAME_OVER_EATEN");
    }

    public void Victory()
    {
        ShowEndMessage("TXT_GAME_OVER_VICTORY");
    }

    private void ShowEndMessage(string msg)
    {
        references.dangerObject.gameObject.SetActive(true);
        references.dangerFade.gameObject.SetActive(true);
        references.dangerText.text = LocalizationManager.GetTranslation(msg);
        // After 1 s the message slides to y = 50 over 0.2 s.
        references.dangerText.GetComponent<RectTransform>().DOAnchorPosY(50f, 0.2f).SetEase(Ease.Linear).SetDelay(1f);
    }

    [System.Serializable]
    public class EditorReferences
    {
        [Header("Normal")]
        public Transform normalObject;
        public Text normalText;
        [Header("Danger")]
        public Transform dangerObject;
        public Text dangerText;
        public Image dangerFade;
    }
}
