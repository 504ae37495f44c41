/*
 * At start, hides this object's animated water mesh and Water component and the referenced sea
 * renderer, and shows a sprite sea instead, tinted green when the lobby settings ask for it.
 */
using UnityEngine;
using UnityStandardAssets.Water;

// Swaps the animated water for a flat sprite sea

public class AndroidPirateSea : MonoBehaviour
{
	public MeshRenderer seaRenderer;
	public GameObject seaSpriteRenderer;

	void Start()
	{
		if (HoleLobbyManager.Instance.EnableGreenSea || !HoleLobbyManager.Instance.EnableGround)
		{
			GetComponent<MeshRenderer>().enabled = false;
			GetComponent<Water>().enabled = false;
			seaRenderer.gameObject.SetActive(false);
			seaSpriteRenderer.SetActive(true);
			seaSpriteRenderer.GetComponent<SpriteRenderer>().color = Color.green;
		}

		// These steps run in every case, so the branch above only adds the green tint.
		GetComponent<MeshRenderer>().enabled = false;
		GetComponent<Water>().enabled = false;
		seaRenderer.gameObject.SetActive(false);
		seaSpriteRenderer.SetActive(true);
	}
}
