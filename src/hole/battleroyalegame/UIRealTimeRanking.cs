/*
 * Shows the top five of a ranking list already ordered by GameManager.UpdateRanking and highlights
 * the local player's row. When the local player is not among them, an extra slot shows them
 * against the hole just above. GameManager calls this every 0.2 seconds until the game ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Collections.Generic;
using MEC;
using DG.Tweening;

namespace hole.battleroyalegame
{
	public sealed class UIRealTimeRanking : UIComponent 
	{
		[System.Serializable]
		public class EditorReferences
		{
			public UIRealTimeRankingSlot[] slots;
			public UIRealTimeRankingSlot localPlayerSlot;
		}

		public EditorReferences references;
		
		public void UpdateRanking(List<Hole> nextRankingHoles)
		{
			bool localPlayerFound = false;

			// slots must hold at least five entries. With a three-hole list, slots 3 and 4 are
			// hidden.
			for(int i = 0; i < 5; i++)
			{
				if(i >= nextRankingHoles.Count)
				{
					// Hide unecessary slots
					references.slots[i].gameObject.SetActive(false);
					continue;
				}

				references.slots[i].gameObject.SetActive(true);

				Hole hole = nextRankingHoles[i];
				references.slots[i].SetHole(hole);

				if(hole.Equals(GameManager.Instance.CurrentHole))
				{
					localPlayerFound = true;
					references.slots[i].SetColor(true);
				}
				else
				{
					references.slots[i].SetColor(false);
				}
			}

			if(localPlayerFound)
			{
				references.localPlayerSlot.gameObject.SetActive(false);
			}
			else
			{
				// Local player is outside the top five, so the extra slot compares them with the
				// fifth entry, or the last one in a shorter list.
				references.localPlayerSlot.gameObject.SetActive(true);

				Hole hole = GameManager.Instance.CurrentHole;
				Hole higherPlayer = nextRankingHoles[Mathf.Min(4, nextRankingHoles.Count - 1)];

                references.localPlayerSlot.SetHole(hole);
				

				// Only levels are compared, so a tie counts as lower: a level 7 hole against a
				// level 7 hole calls XpLowerThan.
				if(hole.Level <= higherPlayer.Level)
				{
					references.localPlayerSlot.XpLowerThan(higherPlayer);
				}
				else
				{
					references.localPlayerSlot.XpGreaterThan(higherPlayer);
				}

				
			}

			
			
		}

	}

}
