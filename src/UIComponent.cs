using UnityEngine;

/// <summary>
/// Base of the in-game UI widgets; their UI manager shows and hides them through their game
/// object.
/// </summary>
public abstract class UIComponent : MonoBehaviour
{
}
