/*
 * Fills one row of the end-of-game ranking: localized score and player name in one color, plus a
 * bar marking the local player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFinalRankingElement : MonoBehaviour 
{
	public GameObject localPlayerBar;
	public Text scoreText;
	public Text nameText;

	public void SetLocalPlayer(bool b)
	{
		localPlayerBar.SetActive (b);
	}

	public void Set(int score, string pseudo, Color color)
	{
		// Scores 0 and 1 use the singular key.
		scoreText.text = string.Format("{0}{1}", score.ToString(), LocalizationManager.GetTranslation(score < 2 ? "TXT_GAME_POINT" : "TXT_GAME_POINTS"));
		nameText.text = pseudo;
		scoreText.color = color;
		nameText.color = color;
	}

	public void SetDisplay(bool s)
    {
        gameObject.SetActive(s);
    }
}
