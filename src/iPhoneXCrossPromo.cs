/*
 * At start, moves this element to (-202, 200) on screens more than twice as tall as wide.
 */
using UnityEngine;

public class iPhoneXCrossPromo : MonoBehaviour
{
	private void Start () {
		RectTransform rectTransform = GetComponent<RectTransform>();

		if (Camera.main.aspect < 0.5f)
		{
			rectTransform.anchoredPosition = new Vector2(-202f, 200);
		}
	}
}
