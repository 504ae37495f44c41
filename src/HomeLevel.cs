/*
 * Drives the home screen's rank bar and rank-up popup. SetRank draws the bar without animation.
 * UpdateRank tweens the fill toward xp over a threshold while the "xp/required" text follows the
 * tween. LevelUpRank fills the bar to full, opens the popup through ShowRankUpPopup, resets the
 * bar in the new rank's colour and icon, and hands off to UpdateRank for the remainder. The "+xp"
 * label fades in when an animation starts, then fades out and is deactivated when it ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeLevel : MonoBehaviour
{
    [Header("Home")]
    public RectTransform barTransfrom;

    [Header("Bar")]
    public Image rankImage;
    public Image xpBarImage;
    public Text xpText;
    public Text additionalPointsText;

    [Header("Popup")]
    public GameObject rankUpObject;
    public Transform rankUpPopup;

    public Image fadeImage;
    public Image rankUpMedal;
    public Image rankUpNextMedal;
    public Button rankUpButton;

    /// <summary>
    /// Holds the current slide tween so that the next DisplayWithAnimation call can kill it.
    /// </summary>
    private Tween _displayTween;

    public void DisplayWithAnimation(bool state)
    {
        // Killing the old tween first stops two tweens from moving anchoredPosition.x at once when
        // the bar is toggled quickly.
        if (_displayTween != null)
        {
            _displayTween.Kill();
        }

        if(state)
        {
            // Shown at x 10 with an overshooting ease; hidden at x -200 with the default ease,
            // both over 0.2 s.
            _displayTween =
                barTransfrom.DOAnchorPosX(10f, 0.2f)
                            .SetEase(Ease.OutBack);
        }
        else
        {
            _displayTween =
                barTransfrom.DOAnchorPosX(-200f, 0.2f);
        }
    }

    public void SetReward(int xp)
    {
        // Only the text is set here; UpdateRank and LevelUpRank activate the label and fade it.
        additionalPointsText.text = string.Format("+{0}", xp);
    }

    public void SetRank(int rank, int xp, RankManager.RankParameters parameters, RankManager.RankParameters nextParameters)
    {
        // Colour and icon come from parameters, while the fill and text measure against
        // nextParameters.xpRequired.
        xpBarImage.color = parameters.mainColor;
        rankImage.sprite = parameters.icon;

        // The *1f casts prevent integer division; for example, xp 30 against xpRequired 120 gives
        // a fill of 0.25, where integer division would give 0.
        float fillAmount = (xp * 1f) / (nextParameters.xpRequired * 1f);
        xpBarImage.fillAmount = fillAmount;
        xpText.text = string.Format("{0}/{1}", xp, nextParameters.xpRequired);
    }

    public void UpdateRank(int xp, RankManager.RankParameters parameters)
    {
        additionalPointsText.gameObject.SetActive(true);
        // The label is reset to transparent white before fading in, so it always starts invisible
        // even if an earlier fade left it opaque.
        additionalPointsText.color = new Color(1f, 1f, 1f, 0f);

        additionalPointsText.DOFade(1f, 0.2f);

        // Callers pass the same entry here that SetRank received as nextParameters, so the target
        // fraction matches SetRank's formula.
        float fillAmount = (xp * 1f) / (parameters.xpRequired * 1f);

        xpBarImage.DOFillAmount(fillAmount, 1f)
                  .OnUpdate(() =>
                  {
                      // The text is derived from the live fill; for example, a fill of 0.5 with
                      // xpRequired 120 shows 60/120. Rounding can drift from xp, so OnComplete
                      // writes the exact value.
                      xpText.text = string.Format("{0}/{1}",
                                                  Mathf.RoundToInt(parameters.xpRequired * xpBarImage.fillAmount),
                                                  parameters.xpRequired);
                  })
                  .OnComplete(() =>
                  {
                      xpText.text = string.Format("{0}/{1}", xp, parameters.xpRequired);

                      // Stops the fade-in if it is somehow still running, so it cannot fight the
                      // fade-out.
                      additionalPointsText.DOKill();

                      additionalPointsText.DOFade(0f, 0.2f)
                                          .OnComplete(() =>
                                          {
                                              // Unity's bool check is false once the Text has been
                                              // destroyed, for example by a scene load during the
                                              // 0.2 s fade.
                                              if (additionalPointsText)
                                              {
                                                  additionalPointsText.gameObject.SetActive(false);
                                              }
                                          });
                  });
    }

    /// <summary>
    /// Fills the old bar to full, opens the popup, then restarts the bar from empty in the new
    /// rank's look. parameters is the new rank's entry, whose xpRequired the old bar fills to;
    /// nextParameters is the new target.
    /// </summary>
    public void LevelUpRank(int rank, int xp, RankManager.RankParameters parameters, RankManager.RankParameters nextParameters)
    {
        additionalPointsText.gameObject.SetActive(true);
        additionalPointsText.color = new Color(1f, 1f, 1f, 0f);

        additionalPointsText.DOFade(1f, 0.2f);

        xpBarImage.DOFillAmount(1f, 0.5f)
                  .OnUpdate(() =>
                  {
                      // The text counts up against the new rank entry's xpRequired and ends at
                      // required/required.
                      xpText.text = string.Format("{0}/{1}",
                                                  Mathf.RoundToInt(parameters.xpRequired * xpBarImage.fillAmount),
                                                  parameters.xpRequired);
                  })
                  .OnComplete(() =>
                  {
                      xpText.text = string.Format("{0}/{1}",
                                                  parameters.xpRequired,
                                                  parameters.xpRequired);

                      // The popup opens before the bar is reset, so the full bar is what sits
                      // behind it as it appears. Its medals go from the rank left to the new one.
                      ShowRankUpPopup(RankManager.Instance.GetRankParameters(rank - 2), parameters);
                      
                      // The bar snaps to empty instantly before the new rank's colour and icon are
                      // applied.
                      xpBarImage.fillAmount = 0f;

                      // The new rank's own entry, as SetRank shows it.
                      xpBarImage.color = parameters.mainColor;
                      rankImage.sprite = parameters.icon;

                      // UpdateRank starts a second fill from 0 toward CachedXp and resets the
                      // label to transparent with a fresh fade-in; the DOKill and fade below stop
                      // that fade-in, so the label stays hidden.
                      UpdateRank(RankManager.Instance.CachedXp, nextParameters);
                      
                      additionalPointsText.DOKill();

                      additionalPointsText.DOFade(0f, 0.2f)
                                          .OnComplete(() =>
                                          {
                                              if (additionalPointsText)
                                              {
                                                  additionalPointsText.gameObject.SetActive(false);
                                              }
                                          });
                  });
    }

    public void ShowRankUpPopup(RankManager.RankParameters rankParameters, RankManager.RankParameters nextParameters)
    {
        rankUpMedal.sprite = rankParameters.icon;
        rankUpNextMedal.sprite = nextParameters.icon;

        rankUpObject.SetActive(true);
        // The popup starts at zero scale and grows with OutBack over 0.3 s.
        rankUpPopup.localScale = Vector3.zero;

        // Medal state is reset on every opening because a previous run left the first medal faded
        // out and doubled in scale.
        rankUpMedal.color = Color.white;
        rankUpNextMedal.color = new Color(1f, 1f, 1f, 0f);
        rankUpMedal.transform.localScale = Vector3.one;

        // The close button stays disabled until the medal swap finishes, so the popup cannot close
        // mid-animation.
        rankUpButton.interactable = false;

        fadeImage.color = new Color(0f, 0f, 0f, 0f);
        // An alpha of 100/255 dims the background to about 39 % black.
        fadeImage.DOFade(100f / 255f, 0.3f);

        rankUpPopup
            .DOScale(Vector3.one, 0.3f)
            .SetEase(Ease.OutBack)
            .OnComplete(() =>
            {
                // After the 0.3 s scale-in and a 0.3 s delay, the old medal fades out and grows to
                // 2× while the new one fades in over 0.5 s, about 1.1 s in total.
                rankUpMedal.DOFade(0f, 0.5f).SetDelay(0.3f);
                rankUpMedal.transform.DOScale(2f, 0.5f).SetDelay(0.3f);

                rankUpNextMedal.DOFade(1f, 0.5f)
                               .SetDelay(0.3f)
                               .OnComplete(() =>
                               {
                                   rankUpButton.interactable = true;
                               });
            });
    }

    public void CALLBACK_BUTTON_CloseRankUpPopup()
    {
        // Disabling the button first means repeated taps do not restart the closing tween.
        rankUpButton.interactable = false;

        fadeImage.DOFade(0f, 0.3f);

        rankUpPopup
            .DOScale(Vector3.zero, 0.3f)
            .SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                // The popup is deactivated only after the InBack shrink completes, so the shrink
                // is visible.
                rankUpObject.SetActive(false);
            });
    }
}
