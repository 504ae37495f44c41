/*
 * Keeps one bot indicator per call under the container. GameManager adds one for each bot it
 * spawns and passes the local player's transform as the target.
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
	public sealed class UIIndicatorManager : UIComponent 
	{
		[System.Serializable]
		public class EditorReferences
		{
			public UIBotIndicator botIndicatorPrefab;
			public GameObject container;
		}

		public EditorReferences references;

		private List<UIBotIndicator>_indicators = new List<UIBotIndicator>();

		public void AddIndicator(Transform target, Hole hole)
		{
			UIBotIndicator indicator = Instantiate<UIBotIndicator>(references.botIndicatorPrefab, references.container.transform);
			indicator.Initialize(target, hole);

			_indicators.Add(indicator);

			// Avoid transform overlapping
			indicator.GetComponent<RectTransform>().SetAsLastSibling();

		}

		public void RemoveIndicator(Hole hole)
		{
			foreach(UIBotIndicator indicator in _indicators)
			{
				if(indicator.Owner.Equals(hole))
				{
					indicator.Remove();
					_indicators.Remove(indicator);
					// The break is required because removing from the list inside the foreach
					// would make the next iteration throw.
					break;
				}
			}
		}
	}

}
