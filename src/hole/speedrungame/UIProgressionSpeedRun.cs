/*
 * Shows speed-run progress as a filled bar with a two-decimal percentage, plus the best score with
 * a localized label.
 */
using UnityEngine;
using UnityEngine.UI;

# pragma warning disable 0649

namespace hole.speedrungame
{
    public class UIProgressionSpeedRun : MonoBehaviour
    {
        public Text currentScoreText;
        public Text bestScoreText;
        public Image progressionImage;

        public void SetColor(Color color)
        {
            progressionImage.color = color;
        }

        public void SetProgression(int current, int max)
        {
            // Float division: 3 of 8 gives 0.375, shown as 37.50%. By contrast, best is printed as
            // given, with no multiplication by 100.
            var percent = (float) current / max;

            currentScoreText.text = string.Format("{0:0.00}%", percent * 100);
            progressionImage.fillAmount = percent;
        }

        public void SetBest(float best)
        {
            bestScoreText.text = string.Format("{0} {1:0.00}%", LocalizationManager.GetTranslation("TXT_GAME_BEST"), best);
        }
    }
}
