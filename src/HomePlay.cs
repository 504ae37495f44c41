/*
 * Drives the home screen's play area. SetGameMode stores the chosen mode, tints both labels with
 * its color and shows the best-score line only for modes that have one. UpdateBestScore reads that
 * stored mode, so it relies on SetGameMode having run first. The bigger-start button is shown at
 * Start only when the StartBigger flag is on and a rewarded video is available then.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomePlay : MonoBehaviour
{
    public RectTransform playButton;
    public GameObject startBiggerButton;
    
    public Text playText;
    public Text bestScoreText;

    private GameModeParameters _mode;

    private void Start()
    {
        if (App.Instance.AbTests.StartBigger)
        {
            startBiggerButton.SetActive(DalmevanServiceLocator.Ads.IsRewardedVideoAvailable());
        }
        else
        {
            startBiggerButton.SetActive(false);
        }
    }

    public void SetGameMode(GameModeParameters mode)
    {
        _mode = mode;
        
        playText.color = mode.color;
        bestScoreText.color = mode.color;

        if (mode.hasBestScore)
        {
            // The play label is raised 4.5 units to make room for the best-score line; at 0 it
            // sits centered when that line is hidden.
            playText.rectTransform.anchoredPosition = new Vector2(2, 4.5f);
            
            bestScoreText.gameObject.SetActive(true);
        }
        else
        {
            playText.rectTransform.anchoredPosition = new Vector2(2, 0f);
           
            bestScoreText.gameObject.SetActive(false);
        }
    }

    public void UpdateBestScore()
    {
        // The mode's scoreFormat gets the translated label as {0} and this mode's best score as
        // {1}.
        bestScoreText.text = string.Format(_mode.scoreFormat, LocalizationManager.GetTranslation("TXT_GAME_BEST"),
            PlayerData.Instance.GetBestScore(_mode.id));
    }

    public void CenterPlayButton()
    {
        playButton.anchoredPosition = new Vector2(0, 60);
    }

    public void CALLBACK_BUTTON_Play()
    {
        HomeManager.Instance.Play();
    }

    public void CALLBACK_BUTTON_PlayBigger()
    {
        DalmevanServiceLocator.Ads.ShowRV(delegate(bool b)
        {
            // The bigger game starts only when the ad callback reports true; otherwise nothing
            // happens.
            if (b)
            {
                HomeManager.Instance.PlayBigger();
            }
        });
    }
}
