/*
 * Keeps the player's profile, settings, unlocks and best scores in one lazily created singleton
 * component backed by PlayerPrefs. The first read of Instance builds a GameObject and calls
 * LoadData, which fills the fields from PlayerPrefs. Property setters and SetBestScore change only
 * memory, so SaveData must run to persist them. Lists are stored as ';'-joined strings, and
 * per-map best scores as 'key_value;' entries keyed by map id followed by game mode name. Skin
 * unlocks, captured animals, map unlocks and skin-use counters are saved at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class PlayerData : MonoBehaviour {

	/// <summary>
	/// Created on the first access to Instance and null until then.
	/// </summary>
	private static PlayerData _instance;

	public const string PLAYER_PREFS_NAME = "a";
	public const string PLAYER_PREFS_SKIN = "b";
	public const string PLAYER_PREFS_XP = "c";
	public const string PLAYER_PREFS_BEST_SCORE_SPEED_RUN = "d";
	public const string PLAYER_PREFS_BEST_SCORE_TIMER = "f";
	public const string PLAYER_PREFS_LAST_MODE = "e";
	public const string PLAYER_PREFS_UNLOCKED_SKINS = "g";
	public const string PLAYER_PREFS_SKIN_USE_COUNT = "h"; //concat ID  at the end
	public const string PLAYER_PREFS_VIBRATIONS = "i";
	public const string PLAYER_PREFS_LAST_CONNECTION = "j";
	public const string PLAYER_PREFS_GRAPHICS_SETTINGS = "k";
	public const string PLAYER_PREFS_UNLOCKED_MAPS = "l";
	public const string PLAYER_PREFS_LAST_MAP = "m";
	/// <summary>
	/// Holds the serialized per-map best score table; whether this key exists decides how LoadData
	/// fills _bestScoreMaps.
	/// </summary>
	public const string PLAYER_PREFS_BEST_SCORE_MAPS = "d2";
	public const string PLAYER_PREFS_CAPTURED_ANIMALS = "n";

	string _pseudo = "Player";
	int _skin = 0;
	int _xp = 0;
	float _bestScoreSpeedRun = 0f;
	int _bestScoreTimer = 0;
	string _lastMode = "Timer";
	string _skinUseCount = string.Empty;
	List<string> _unlockedSkinsArray = new List<string> ();
	bool _vibrations;
	bool _lowGraphicSettings;


	List<string> _unlockedMapArray = new List<string> ();
	string _lastMap = string.Empty;
	/// <summary>
	/// Keyed by map id joined with the GameMode name, so "City" with Timer gives "CityTimer".
	/// </summary>
	Dictionary<string,float> _bestScoreMaps = new Dictionary<string, float> ();
	List<string> _capturedAnimals = new List<string> ();

	/// <summary>
	/// Ids of the map's animals (a falling object's first tag); the capture share is counted
	/// against its length.
	/// </summary>
	public string[] animalList = new string[0];

	/// <summary>
	/// Builds a GameObject carrying this component and loads saved data before the first caller
	/// gets it, so no scene setup is needed.
	/// </summary>
	public static PlayerData Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject ("[PLAYER_DATA]").AddComponent<PlayerData> ();
				_instance.LoadData ();
			}			
			return _instance;
		}
	}

	public string Pseudo { 
		get {
			return _pseudo;
		}
		set {
			_pseudo = value;
		}	
	}

	public int Skin {
		get {
			return _skin;
		}
		set {
			_skin = value;
		}
	}

	public int Xp {
		get {
			return _xp;
		}
		set {
			_xp = value;
		}		
	}

	public float BestScoreSpeedRun {
		get {
			return _bestScoreSpeedRun;
		}
		set {
			_bestScoreSpeedRun = value;
		}
	}

	public int BestScoreTimer {
		get {
			return _bestScoreTimer;
		}
		set {
			_bestScoreTimer = value;
		}
	}

	public string LastMode {
		get {
			return _lastMode;
		}
		set {
			_lastMode = value;
		}
	}

	public bool Vibrations
	{
		get
		{
			return _vibrations;
		}
		set
		{
			_vibrations = value;
		}
	}

	public bool LowGraphicSettings
	{
		get
		{
			return _lowGraphicSettings;
		}
		set
		{
			_lowGraphicSettings = value;
		}
	}

	public string LastMap
	{
		get { return _lastMap; }
		set { _lastMap = value; }
	}

	#region Save & Load
	/// <summary>
	/// Overwrites in-memory state from PlayerPrefs and uses defaults for absent keys; best-score
	/// entries are merged into the dictionary rather than cleared first.
	/// </summary>
	public void LoadData(){
		_pseudo = PlayerPrefs.GetString (PLAYER_PREFS_NAME, "Player");
		_xp = PlayerPrefs.GetInt (PLAYER_PREFS_XP, 0);
		_bestScoreSpeedRun = PlayerPrefs.GetFloat (PLAYER_PREFS_BEST_SCORE_SPEED_RUN, 0f);
		_bestScoreTimer = PlayerPrefs.GetInt (PLAYER_PREFS_BEST_SCORE_TIMER, 0);
		_lastMode = PlayerPrefs.GetString (PLAYER_PREFS_LAST_MODE, "Timer");

		// Both toggles default to true when they were never saved.
		_vibrations = PlayerPrefsX.GetBool (PLAYER_PREFS_VIBRATIONS, true);
		_lowGraphicSettings = PlayerPrefsX.GetBool (PLAYER_PREFS_GRAPHICS_SETTINGS, true);

		// An absent key yields an empty string, which Split turns into one empty entry, so the
		// list holds at least one item after loading.
		string tmpUnlockedSkins = PlayerPrefs.GetString (PLAYER_PREFS_UNLOCKED_SKINS, string.Empty);
		string[] unlockedSkinIds = tmpUnlockedSkins.Split (new char[] { ';' });
		_unlockedSkinsArray.Clear ();
		foreach (string skinId in unlockedSkinIds) {
			_unlockedSkinsArray.Add (skinId);
		}

		string tmpUnlockedMaps = PlayerPrefs.GetString (PLAYER_PREFS_UNLOCKED_MAPS, string.Empty);
		string[] unlockedMapIds = tmpUnlockedMaps.Split (new char[] { ';' });
		_unlockedMapArray.Clear ();
		foreach (string mapId in unlockedMapIds) {
			_unlockedMapArray.Add (mapId);
		}

		// Read after the unlock list so IsSkinUnlocked can check it; a stored skin that is not
		// unlocked falls back to skin 0.
		_skin = PlayerPrefs.GetInt (PLAYER_PREFS_SKIN, 0);
		if (!IsSkinUnlocked (_skin)) {
			_skin = 0;
		}

		_lastMap = PlayerPrefs.GetString (PLAYER_PREFS_LAST_MAP, "City");
		// RemoveEmptyEntries makes an absent key give an empty list, so the captured count starts
		// at 0.
		_capturedAnimals = new List<string> (PlayerPrefs.GetString (PLAYER_PREFS_CAPTURED_ANIMALS, string.Empty).Split (new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		// Without a saved table, seeds the City entries for Timer and SpeedRun from the single
		// best scores read above.
		if (!PlayerPrefs.HasKey (PLAYER_PREFS_BEST_SCORE_MAPS)) { //Transition
			string mapIDMode = string.Format ("{0}{1}", "City", HoleLobbyManager.GameMode.Timer);
			if (_bestScoreMaps.ContainsKey (mapIDMode)) {
				_bestScoreMaps [mapIDMode] = _bestScoreTimer;
			} else {
				_bestScoreMaps.Add (mapIDMode, _bestScoreTimer);
			}
			mapIDMode = string.Format ("{0}{1}", "City", HoleLobbyManager.GameMode.SpeedRun);
			if (_bestScoreMaps.ContainsKey (mapIDMode)) {
				_bestScoreMaps [mapIDMode] = _bestScoreSpeedRun;
			} else {
				_bestScoreMaps.Add (mapIDMode, _bestScoreSpeedRun);
			}

		} else {			
			string tmpBestScoreMaps = PlayerPrefs.GetString (PLAYER_PREFS_BEST_SCORE_MAPS, string.Empty);
			string[] bestScoreEntries = tmpBestScoreMaps.Split (new char[] { ';' });
			// Each entry looks like "CityTimer_42", where index 0 is the key and index 1 the
			// score; the trailing ';' written by SaveData leaves an empty last entry, which the
			// underscore check skips.
			foreach (string entry in bestScoreEntries) {
				if (!entry.Contains ("_")) {
					continue;
				}

				string[] mapModeBestScore = entry.Split (new char[] { '_' });
				if (_bestScoreMaps.ContainsKey (mapModeBestScore [0])) {
					_bestScoreMaps [mapModeBestScore [0]] = float.Parse( mapModeBestScore [1]);
				} else {
					_bestScoreMaps.Add (mapModeBestScore [0], float.Parse(mapModeBestScore [1]));
				}
			}
		}

	}

	/// <summary>
	/// Writes every field to PlayerPrefs and then flushes to disk; changes made through the plain
	/// property setters and SetBestScore are kept only after this runs.
	/// </summary>
	public void SaveData(){
		PlayerPrefs.SetString (PLAYER_PREFS_NAME, _pseudo);
		PlayerPrefs.SetInt (PLAYER_PREFS_SKIN, _skin);
		PlayerPrefs.SetInt (PLAYER_PREFS_XP, _xp);
		PlayerPrefs.SetFloat (PLAYER_PREFS_BEST_SCORE_SPEED_RUN, _bestScoreSpeedRun);
		PlayerPrefs.SetInt (PLAYER_PREFS_BEST_SCORE_TIMER, _bestScoreTimer);
		PlayerPrefs.SetString (PLAYER_PREFS_LAST_MODE, _lastMode);
		PlayerPrefsX.SetBool (PLAYER_PREFS_VIBRATIONS, _vibrations);
		PlayerPrefsX.SetBool (PLAYER_PREFS_GRAPHICS_SETTINGS, _lowGraphicSettings);
		string unlockedSkins = string.Join (";", _unlockedSkinsArray.ToArray ());
		PlayerPrefs.SetString (PLAYER_PREFS_UNLOCKED_SKINS, unlockedSkins);

		string unlockedMaps = string.Join (";", _unlockedMapArray.ToArray ());
		PlayerPrefs.SetString (PLAYER_PREFS_UNLOCKED_MAPS, unlockedMaps);

		PlayerPrefs.SetString (PLAYER_PREFS_LAST_MAP, _lastMap);
		PlayerPrefs.SetString (PLAYER_PREFS_CAPTURED_ANIMALS, string.Join (";", _capturedAnimals.ToArray ()));

		// Each pair becomes "key_value;", so CityTimer with 42 gives "CityTimer_42;", the format
		// LoadData splits.
		StringBuilder bestScoreMapsString = new StringBuilder ();
		foreach (KeyValuePair<string, float> keyValPair in _bestScoreMaps) {
			bestScoreMapsString.AppendFormat ("{0}_{1};", keyValPair.Key, keyValPair.Value);
		}
		PlayerPrefs.SetString (PLAYER_PREFS_BEST_SCORE_MAPS, bestScoreMapsString.ToString ());

		// Save setting immediately - dont wait for quit
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Skin 0 counts as unlocked even when absent from the stored list.
	/// </summary>
	public bool IsSkinUnlocked(int skinId){
		return skinId == 0 || _unlockedSkinsArray.Contains (skinId.ToString ());
	}

	/// <summary>
	/// Adds the id as a string to match the stored format, then saves all data.
	/// </summary>
	public void SetSkinUnlocked(int skinId){		
		if (!IsSkinUnlocked (skinId)) {
			_unlockedSkinsArray.Add (skinId.ToString ());
		}
		SaveData ();
	}

	/// <summary>
	/// Keeps a per-skin counter under the use-count key followed by the index, so index 3 gives key
	/// "h3", and flushes PlayerPrefs right away without going through SaveData.
	/// </summary>
	public void RegisterSkinUse(int index){
		string playerPrefIndex = string.Format ("{0}{1}", PLAYER_PREFS_SKIN_USE_COUNT, index);
		int useCount = PlayerPrefs.GetInt (playerPrefIndex, 0);

		PlayerPrefs.SetInt (playerPrefIndex, useCount + 1);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// True once RegisterSkinUse has run for this index; the count itself is not read.
	/// </summary>
	public bool HasUsedSkin(int index){
		string playerPrefIndex = string.Format ("{0}{1}", PLAYER_PREFS_SKIN_USE_COUNT, index);
		return PlayerPrefs.HasKey (playerPrefIndex);
	}

	/// <summary>
	/// Overwrites the stored score with no comparison against the old one, so the caller decides
	/// whether it is a new best. The value stays in memory until SaveData. When maps are enabled
	/// without the selector, every map shares the City entry.
	/// </summary>
	public void SetBestScore(string mapId, HoleLobbyManager.GameMode mode, float score){
		if (HoleLobbyManager.Instance.EnableMaps && !HoleLobbyManager.Instance.EnableMapSelector) {
			mapId = "City";
		}
		string mapIDMode = string.Format ("{0}{1}", mapId, mode);
		if (_bestScoreMaps.ContainsKey (mapIDMode)) {
			_bestScoreMaps [mapIDMode] = score;
		} else {
			_bestScoreMaps.Add (mapIDMode, score);
		}
	}

	/// <summary>
	/// Uses the same City redirection and key as SetBestScore, and returns 0 for a pair that was
	/// never set.
	/// </summary>
	public float GetBestScore(string mapId, HoleLobbyManager.GameMode mode){
		if (HoleLobbyManager.Instance.EnableMaps && !HoleLobbyManager.Instance.EnableMapSelector) {
			mapId = "City";
		}
		string mapIDMode = string.Format ("{0}{1}", mapId, mode);
		if (_bestScoreMaps.ContainsKey (mapIDMode)) {
			return _bestScoreMaps [mapIDMode];
		} 
		return 0f;
	}

	/// <summary>
	/// Best score of a game mode, by its id; kept until SaveData runs like the per-map scores.
	/// </summary>
	public void SetBestScore(string modeId, float score){
		_bestScoreMaps [modeId] = score;
	}

	/// <summary>
	/// TryGetValue leaves score at 0 when the id is missing; the dictionary is shared with the
	/// per-map keys.
	/// </summary>
	public float GetBestScore(string modeId){
		float score;
		_bestScoreMaps.TryGetValue (modeId, out score);
		return score;
	}

	public bool HasCapturedAnimal(string animalId){
		return _capturedAnimals.Contains (animalId);
	}

	public int GetCapturedAnimalsCount(){
		return _capturedAnimals.Count;
	}

	/// <summary>
	/// Saves at once, like SetSkinUnlocked; an animal already captured is not counted twice.
	/// </summary>
	public void AddCapturedAnimal(string animalId){
		if (!HasCapturedAnimal (animalId)) {
			_capturedAnimals.Add (animalId);
		}
		SaveData ();
	}

	public bool IsMapUnlocked(string mapId) {
		return true;
	}

	/// <summary>
	/// Saves all data whether or not the map was added.
	/// </summary>
	public void SetMapUnlocked(string mapId) {
		if (!IsMapUnlocked (mapId)) {
			_unlockedMapArray.Add (mapId);
		}
		SaveData ();
	}

	#endregion

	#region Last connected

	/// <summary>
	/// Parses the stored UTC time string; with no saved value it returns the current UTC time.
	/// </summary>
	public DateTime GetLastTime()
	{
		return DateTime.Parse(PlayerPrefs.GetString(PLAYER_PREFS_LAST_CONNECTION, DateTime.UtcNow.ToString()));
	}

	/// <summary>
	/// Only sets the PlayerPrefs value; PlayerPrefs.Save is not called here.
	/// </summary>
	public void SetLastTimeAsNow()
	{
		PlayerPrefs.SetString(PLAYER_PREFS_LAST_CONNECTION, DateTime.UtcNow.ToString());
	}

	#endregion

}
