/*
 * Shows the player's rank medal and XP progress, and plays a rank-up popup. SetXp sets the bar at
 * once while UpdateXp tweens it and, when the fill would drop or reach the end, treats that as a
 * rank-up and opens the popup. Both read PlayerManager.RankInfos as ranks in ascending requiredXp
 * order, showing progress between the previous and the next threshold, and store the computed rank
 * when achievements are on. The popup is closed by its button through CALLBACK_BUTTON_HideRankUp.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class UIPlayerRank : MonoBehaviour 
{
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private void Start()
    {
        references.rankUpObject.SetActive(false);
    }

    public void SetXp(int totalXp)
    {
        if (HoleLobbyManager.Instance.EnableAchievements)
        {
            int rank = PlayerManager.Instance.GetRank(totalXp);
            AchievementManager.Instance.SetPersistentData(AchievementKeys.Rank, rank);
        }

        // Finds the first rank whose requiredXp is above totalXp; with thresholds 100, 300, 600
        // and totalXp 150 that is index 1, giving "50 / 200" and a quarter-full bar.
        for (int i = 0; i < PlayerManager.Instance.RankInfos.Length; i++)
        {
            PlayerManager.PlayerRankInfos pri = PlayerManager.Instance.RankInfos[i];

            if (totalXp < pri.requiredXp)
            {
                // If that first unreached rank is the last entry, the loop exits and the MAX
                // display below is used, so with the thresholds above 400 XP already shows MAX.
                if (i == PlayerManager.Instance.RankInfos.Length - 1)
                    break;

                int minusXp = 0;
                // The first rank counts from zero XP.
                if (i > 0)
                    minusXp = PlayerManager.Instance.RankInfos[i - 1].requiredXp;

                references.xpText.text = string.Format("{0} / {1}", (totalXp - minusXp), (pri.requiredXp - minusXp));
                references.xpBar.fillAmount = (float)(totalXp - minusXp) / (pri.requiredXp - minusXp);
                references.xpBar.color = pri.barColor;
                references.medalImage.sprite = pri.medal;
                return;
            }
        }
        // Reached once totalXp meets the second-to-last threshold: the bar is shown full with the
        // last rank's color and medal.
        PlayerManager.PlayerRankInfos lastRankInfos = PlayerManager.Instance.RankInfos[PlayerManager.Instance.RankInfos.Length - 1];

        references.xpText.text = "MAX";
        references.xpBar.fillAmount = 1f;
        references.xpBar.color = lastRankInfos.barColor;
        references.medalImage.sprite = lastRankInfos.medal;
    }

    public void UpdateXp(int totalXp)
    {
        if (HoleLobbyManager.Instance.EnableAchievements)
        {
            int rank = PlayerManager.Instance.GetRank(totalXp);
            AchievementManager.Instance.SetPersistentData(AchievementKeys.Rank, rank);
        }

        for (int i = 0; i < PlayerManager.Instance.RankInfos.Length; i++)
        {
            PlayerManager.PlayerRankInfos pri = PlayerManager.Instance.RankInfos[i];

            if (totalXp < pri.requiredXp)
            {
                if (i == PlayerManager.Instance.RankInfos.Length - 1)
                    break;

                int minusXp = 0;
                if(i > 0)
                    minusXp = PlayerManager.Instance.RankInfos[i - 1].requiredXp;

                float nextFillAmount = Mathf.Clamp01((float)(totalXp - minusXp) / (pri.requiredXp - minusXp));
                
                // A target below the current fill is taken as a rank-up, e.g. from 0.8 to 0.1, so
                // the bar first fills to the end, then restarts toward the new target.
                if (nextFillAmount < references.xpBar.fillAmount)
                {
                    references.xpBar.DOFillAmount(1f, 0.3f).OnComplete(() =>
                    {
                        // medalImage still holds the previous medal here, as it is only replaced a
                        // few lines below.
                        ShowRankUp(references.medalImage.sprite, pri.medal);

                        references.xpBar.DOFillAmount(nextFillAmount, 0.3f);
                        references.xpText.text = string.Format("{0} / {1}", (totalXp - minusXp), (pri.requiredXp - minusXp));
                        references.xpBar.color = pri.barColor;
                        references.medalImage.sprite = pri.medal;
                        references.medalImage.transform.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);

                        // Looks up pri's position in RankInfos to log the index of the rank just
                        // reached.
                        for(int itRank = 0; itRank < PlayerManager.Instance.RankInfos.Length; ++itRank)
                        {
                            if (pri == PlayerManager.Instance.RankInfos[itRank])
                            {
                                AnalyticsManager.LogRankUnlocked(itRank);
                                break;
                            }
                        }
                    });
                }
                else
                {
                    references.xpBar.DOFillAmount(nextFillAmount, 0.3f).OnComplete(() =>
                    {
                        // The text changes only when the fill ends.
                        references.xpText.text = string.Format("{0} / {1}", totalXp - minusXp, (pri.requiredXp - minusXp));
                    });
                }

                return;
            }
        }
        PlayerManager.PlayerRankInfos lastRankInfos = PlayerManager.Instance.RankInfos[PlayerManager.Instance.RankInfos.Length - 1];

        references.xpText.text = "MAX";
        // The medal is replaced below before the fill ends, so the popup takes the old one now.
        Sprite oldMedal = references.medalImage.sprite;
        // A bar that is already full gets no popup or log, so repeated calls at max rank do not
        // show the rank-up again.
        if (references.xpBar.fillAmount < 1f)
        {
            references.xpBar.DOFillAmount(1f, 0.3f).OnComplete(() =>
            {
                ShowRankUp(oldMedal, lastRankInfos.medal);

                AnalyticsManager.LogRankUnlocked(PlayerManager.Instance.RankInfos.Length - 1);
            });
        }
        else
        {
            references.xpBar.DOFillAmount(1f, 0.3f);
        }
        references.xpBar.color = lastRankInfos.barColor;
        references.medalImage.sprite = lastRankInfos.medal;
    }

    public void ShowRankUp(Sprite currentRankMedal, Sprite nextRankMedal)
    {
        references.rankUpMedal.sprite = currentRankMedal;
        references.rankUpNextMedal.sprite = nextRankMedal;

        references.rankUpObject.SetActive(true);
        // Scales, alphas and the button are reset each time so the popup replays from the start
        // even after an earlier show.
        references.rankUpPopup.localScale = Vector3.zero;
        references.rankUpMedal.color = Color.white;
        references.rankUpNextMedal.color = new Color(1f, 1f, 1f, 0f);
        references.rankUpMedal.transform.localScale = Vector3.one;
        references.rankUpButton.interactable = false;

        references.fadeImage.color = new Color(0f, 0f, 0f, 0f);

        // Dims the screen to alpha 100/255 while the popup scales in with an overshoot.
        references.fadeImage.DOFade(100 / 255f, 0.3f);
        references.rankUpPopup.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // After a 0.3 s pause, the old medal fades out while growing to double size and the
            // new medal fades in over 0.5 s.
            references.rankUpMedal.DOFade(0f, 0.5f).SetDelay(0.3f);
            references.rankUpMedal.transform.DOScale(2f, 0.5f).SetDelay(0.3f);
            references.rankUpNextMedal.DOFade(1f, 0.5f).SetDelay(0.3f).OnComplete(() =>
            {
                // The close button stays disabled until the swap finishes, so the popup cannot be
                // dismissed mid-animation.
                references.rankUpButton.interactable = true;
            });
        });
    }
    
    public void CALLBACK_BUTTON_HideRankUp()
    {
        // Disabled first so taps during the closing tween have no effect.
        references.rankUpButton.interactable = false;
        references.fadeImage.DOFade(0f, 0.3f);
        references.rankUpPopup.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // Deactivated only after the scale-out so the popup visibly shrinks away.
            references.rankUpObject.SetActive(false);
        });
    }

    private void ShowRankUp()
    {
        // Plays only the medal swap stage of the public ShowRankUp, without resetting sprites,
        // scales or the fade.
        references.rankUpMedal.DOFade(0f, 0.5f).SetDelay(0.3f);
        references.rankUpMedal.transform.DOScale(2f, 0.5f).SetDelay(0.3f);
        references.rankUpNextMedal.DOFade(1f, 0.5f).SetDelay(0.3f).OnComplete(() =>
        {
            references.rankUpButton.interactable = true;
        });
    }

    private void HideRankUp()
    {
        references.rankUpObject.SetActive(false);
    }

    [System.Serializable]
    public class EditorReferences
    {
        public Image medalImage;
        public Image xpBar;
        public Text xpText;

        [Header("Rank Up")]
        public GameObject rankUpObject;
        public Transform rankUpPopup;
        public Image fadeImage;
        public Image rankUpMedal;
        public Image rankUpNextMedal;
        public Button rankUpButton;
    }
}
