/*
 * Holds an element's snap x position, which is set externally and read by the scroll view.
 */
using UnityEngine;

#pragma warning disable 0649

public class SnapScrollViewElement : MonoBehaviour
{
	private int _xPosition;
	public int XPosition
	{
		get
		{
			return _xPosition;
		}
	}

	public void SetXPosition(int xPos)
	{
		_xPosition = xPos;
	}
}
