/*
 * Adds a Color field to the partial GameModeSlotDatas class.
 */
using UnityEngine;

public partial class GameModeSlotDatas
{
	public Color Color;
}
