/*
 * Base for an in-game ranking list. A subclass converts the holes into display ranks, and
 * UpdateRanking fills the fixed rows in order, hiding rows that are not needed. Each row's bar
 * offset is its points divided by the first rank's points, minus 0.1 per row. When the local
 * player is not among the shown rows, a separate element shows their rank.
 */
using System.Collections.Generic;
using UnityEngine;

# pragma warning disable 0649

public abstract class UIRealTimeRanking : MonoBehaviour
{
    public struct GameRank
    {
        public int points;
        public string content;
        public Color textColor;
        public Color backgroundColor;
        public bool isLocalPlayer;
    }
    
    public UIRealTimeRankingElement[] rankingElements;
    public UIRealTimeRankingElement localPlayerElement;

    public abstract GameRank[] ConvertToRanking(List<Hole> holes);

    public void UpdateRanking(List<Hole> holes)
    {
        var ranks = ConvertToRanking(holes);
        
        // Enough to have some offset
        float maxPoint = ranks[0].points;
        // A first-rank score below Epsilon is replaced by 1, so the division below stays finite.
        if (maxPoint < Mathf.Epsilon)
        {
            maxPoint = 1;
        }

        var isLocalPlayerDisplayed = false;
        
        for (int i = 0; i < rankingElements.Length; i++)
        {
            if (i >= ranks.Length) 
            {
                rankingElements[i].gameObject.SetActive(false);
                continue;
            }

            var rank = ranks[i];

            rankingElements[i].gameObject.SetActive(true);
            rankingElements[i].SetBarColor(rank.textColor, rank.backgroundColor);
            rankingElements[i].SetText(rank.content);
            // Example: with 100 points in the first rank and 60 points in row 2, the offset is 0.6
            // - 0.2 = 0.4.
            rankingElements[i].SetOffset(rank.points / maxPoint - 0.1f * i);

            if (rank.isLocalPlayer)
            {
                isLocalPlayerDisplayed = true;
            }
        }
        
        if (!isLocalPlayerDisplayed)
        {
            // Display local player
            for (int i = 0; i < holes.Count; i++)
            {
                // Searches all ranks, so i is the player's true row and the offset keeps the same
                // 0.1-per-row step.
                var rank = ranks[i];
                if (!rank.isLocalPlayer) continue;

                localPlayerElement.gameObject.SetActive(true);
                localPlayerElement.SetBarColor(rank.textColor, rank.backgroundColor);
                localPlayerElement.SetText(rank.content);
                localPlayerElement.SetOffset(rank.points / maxPoint - 0.1f * i);
                break;
            }
        }
        else
        {
            localPlayerElement.gameObject.SetActive(false);
        }
    }
}
