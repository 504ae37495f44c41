/*
 * Loads the Lobby scene when no HoleLobbyManager instance exists yet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyLoader : MonoBehaviour {

	void Awake(){
		if (HoleLobbyManager.Instance == null) {
			SceneManager.LoadScene ("Lobby");
		}
	}
}
