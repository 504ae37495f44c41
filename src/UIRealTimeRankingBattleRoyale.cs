/*
 * Builds ranking rows labeled with the localized level text, the hole's level and its name,
 * keeping the order of the given list. The local player gets skin-based text and background
 * colors. Bots get their bot ranking color on a translucent black background.
 */
using System.Collections.Generic;
using UnityEngine;

# pragma warning disable 0649

/// <summary>
/// Make a real time ranking by character's level
/// </summary>
public class UIRealTimeRankingBattleRoyale : UIRealTimeRanking
{
    public override GameRank[] ConvertToRanking(List<Hole> holes)
    {
        var ranks = new GameRank[holes.Count];
        for (int i = 0; i < holes.Count; i++)
        {
            var rank = new GameRank();

            var hole = holes[i];
            rank.isLocalPlayer = hole.IsLocalPlayer;
            rank.content = string.Format("{0} {1} - {2}", LocalizationManager.GetTranslation("TXT_GAME_LEVEL"), hole.Level, hole.Pseudo);
            // Points, not level, drive the bar offset in the base class.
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
