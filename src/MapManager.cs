/*
 * Keeps a single persistent instance that tracks the active map and resolves map ids against an
 * editor-assigned list. Awake seeds the current id from the player's last map, a guest id can
 * override it for one lookup, and unknown ids fall back to the default map.
 */
using UnityEngine;

public class MapManager : MonoBehaviour {

	public static MapManager Instance = null;

	private string _currentMapId; //the map we're actually on
	public string CurrentMapId {
		get { return _currentMapId; }
		set { _currentMapId = value; }
	}

	public MapParameters CurrentMap {
		get { return GetCurrentMap(); }
		set { _currentMapId = value.id; }
	}

	private string _guestMapId; //if we have a guest map, set this and we'll go there on the next transition
	public string GuestMapId {
		get { return _guestMapId; }
		set { _guestMapId = value; }
	}

	[System.Serializable]
	public class EditorReferences {
		public MapParameters defaultMap;
		public MapParameters[] maps;
	}
	[SerializeField]
	public EditorReferences references = new EditorReferences();


	// Singleton Start
	// ***************
	void Awake() {
		if (Instance == null) {
			Instance = this;
			//if player already set home, go there
			Instance.CurrentMapId = PlayerData.Instance.LastMap;
			DontDestroyOnLoad(gameObject);
		} else {
			// Later copies remove themselves, so the first instance keeps its state across scenes.
			Destroy(gameObject);
		}
	}
	// ***************
	// Singleton End

	public string GetDefaultMap() {
		return references.defaultMap.id;
	}

	public MapParameters GetRandomMap() {
		return references.maps[Random.Range(0, references.maps.Length)];
	}

	public void SetLastMap(string id) {
		_currentMapId = id;
	}

	public MapParameters GetCurrentMap() {
		string id = _currentMapId;
		// The guest id wins for this one lookup and is then cleared, so reading CurrentMap
		// consumes it.
		if (!string.IsNullOrEmpty(_guestMapId)) {
			id = _guestMapId;
			_guestMapId = string.Empty;
		}
		foreach(MapParameters mp in references.maps) {
			if (mp.id == id) {
				return mp;
			}
		}
		return references.defaultMap;
	}

	public int GetCurrentMapIndex() {
		for (int i = 0; i < references.maps.Length; i++) {
			if (references.maps[i].id == _currentMapId) {
				return i;
			}
		}
		// This ignores the guest id, and an unknown id gives index 0.
		return 0;
	}

	public MapParameters GetMapAtIndex(int i) {
		// Wraps negatives too: with 5 maps, i = -1 gives 4.
		return references.maps[((i % references.maps.Length) + references.maps.Length) % references.maps.Length];
	}

}
