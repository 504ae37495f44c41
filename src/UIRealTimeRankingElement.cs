/*
 * One row of the live ranking: a text line with rank, score and name, or level and name in battle
 * royale, indented by offsetPercent, over a background that can mark the local player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRealTimeRankingElement : MonoBehaviour 
{
	public RectTransform contentTransform;
	public Text scoreText;
	public Image backgroundImage;

	public void Set(int rank, int score, string pseudo, Color color, float offsetPercent)
	{
		// Argument 3 (rank) leads, so rank 2, score 5 and pseudo Bob give "2 - 5", the plural
		// point text, then "Bob".
		scoreText.text = string.Format("{3} - {0}{1} {2}", score.ToString(), LocalizationManager.GetTranslation(score < 2 ? "TXT_GAME_POINT" : "TXT_GAME_POINTS"), pseudo, rank);
		scoreText.color = color;
		// Mathf.Lerp clamps offsetPercent to 0..1, so x goes from -30 at 0 to -60 at 1, with 0.5
		// giving -45.
		contentTransform.anchoredPosition = new Vector3(Mathf.Lerp(-30f, -60f, offsetPercent), 0f, 0f);
	}

    public void SetBattleRoyal(int rank, int size, string pseudo, Color color, float offsetPercent, int score)
    {
        scoreText.text = string.Format("{0} {1} - {2}", LocalizationManager.GetTranslation("TXT_GAME_LEVEL"), size.ToString(), pseudo);
        scoreText.color = color;
        contentTransform.anchoredPosition = new Vector3(Mathf.Lerp(-30f, -60f, offsetPercent), 0f, 0f);
    }

    public void SetText(string text)
    {
        scoreText.text = text;
    }

    /// <summary>
    /// offsetPercent 0 to 1 slides the row from -30 to -60 on x, as in Set.
    /// </summary>
    public void SetOffset(float offsetPercent)
    {
        contentTransform.anchoredPosition = new Vector3(Mathf.Lerp(-30f, -60f, offsetPercent), 0f, 0f);
    }

    public void SetBarColor(Color textColor, Color backgroundColor)
    {
        scoreText.color = textColor;
        backgroundImage.color = backgroundColor;
    }

    public void SetLocalPlayer(bool s)
	{
        // This and SetBarColor both write the background color, so whichever runs later wins.
        if(s)
            backgroundImage.color = new Color(1f, 1f, 1f, 200f / 255f);
        else
            backgroundImage.color = new Color(0f, 0f, 0f, 150f / 255f);
    }

	public void SetDisplay(bool s)
    {
        gameObject.SetActive(s);
    }
}
