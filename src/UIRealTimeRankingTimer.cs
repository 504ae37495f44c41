/*
 * Builds ranking rows showing position, points and name for each hole in list order. Colors are
 * set the same way as in the level-based ranking.
 */
using System.Collections.Generic;
using UnityEngine;

# pragma warning disable 0649

/// <summary>
/// Make a real time ranking by character's points
/// </summary>
public class UIRealTimeRankingTimer : UIRealTimeRanking
{
    public override GameRank[] ConvertToRanking(List<Hole> holes)
    {
        var ranks = new GameRank[holes.Count];
        for (int i = 0; i < holes.Count; i++)
        {
            var rank = new GameRank();

            var hole = holes[i];
            rank.isLocalPlayer = hole.IsLocalPlayer;
            // Position is i + 1, so the list order is the displayed order. For example, the third
            // hole with 1 point reads "3 - 1", then the singular point text and the name. A score
            // of 0 also takes the singular key.
            rank.content = string.Format("{0} - {1}{2} {3}", i + 1, hole.Points, LocalizationManager.GetTranslation(hole.Points < 2 ? "TXT_GAME_POINT" : "TXT_GAME_POINTS"), hole.Pseudo);
            rank.points = hole.Points;

            if (hole.IsLocalPlayer)
            {
                rank.textColor = hole.CurrentSkinParameters.rankingColor;
                rank.backgroundColor = hole.CurrentSkinParameters.mainColor;
            }
            else
            {
                rank.textColor = hole.CurrentSkinParameters.botRankingColor;
                rank.backgroundColor = new Color(0, 0, 0, .5882353f);
            }

            ranks[i] = rank;
        }

        return ranks;
    }
}
