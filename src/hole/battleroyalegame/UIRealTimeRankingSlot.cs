using UnityEngine;
using UnityEngine.UI;

namespace hole.battleroyalegame
{
	/// <summary>
	/// One row of the live ranking: level and pseudo of a hole. The local player's extra row also
	/// shows its xp gap to the last visible row.
	/// </summary>
	public class UIRealTimeRankingSlot : MonoBehaviour
	{
		[System.Serializable]
		public class EditorReferences
		{
			public Text contentText;
			public Image backgroundImage;
			public Text gapText;
		}

		[SerializeField]
		public EditorReferences references = new EditorReferences();

		private Hole _hole;

		/// <summary>
		/// Colours the row for its hole, which SetColor may then override, and hides the gap.
		/// </summary>
		public void SetHole(Hole hole)
		{
			_hole = hole;
			references.contentText.text = string.Format("{0} {1} - {2}", LocalizationManager.GetTranslation("TXT_GAME_LEVEL"), hole.Level, hole.Pseudo);
			references.gapText.gameObject.SetActive(false);
			SetColor(hole.IsLocalPlayer);
		}

		/// <summary>
		/// The local player is coloured from its skin. Bots share a translucent black backdrop.
		/// </summary>
		public void SetColor(bool isLocalPlayer)
		{
			if (isLocalPlayer)
			{
				references.contentText.color = _hole.CurrentSkinParameters.rankingColor;
				references.backgroundImage.color = _hole.CurrentSkinParameters.mainColor;
			}
			else
			{
				references.contentText.color = _hole.CurrentSkinParameters.botRankingColor;
				references.backgroundImage.color = new Color(0, 0, 0, .5882353f);
			}
		}

		/// <summary>
		/// Xp gained equals points gained, so the gap is counted in points, e.g. "-12".
		/// </summary>
		public void XpLowerThan(Hole other)
		{
			ShowGap("-", other);
		}

		public void XpGreaterThan(Hole other)
		{
			ShowGap("+", other);
		}

		private void ShowGap(string sign, Hole other)
		{
			references.gapText.gameObject.SetActive(true);
			references.gapText.text = string.Format("{0}{1}", sign, Mathf.Abs(other.Points - _hole.Points));
		}
	}
}
