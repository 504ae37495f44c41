/*
 * Holds the selected game mode in a singleton that persists across scenes. The Instance getter
 * finds the scene object itself if Awake has not run yet, so other scripts' Start methods can
 * reach it. Awake keeps the first copy and removes later ones. SetLastMode turns a saved id into
 * one of the configured mode assets.
 */
using UnityEngine;

public class GameModeManager : MonoBehaviour {
    private static GameModeManager _instance = null;

    private GameModeParameters _currentMode = null;

    [SerializeField] public EditorReferences references = new EditorReferences();

    [System.Serializable]
    public class EditorReferences {
        public GameModeParameters defaultMode = null;
        public GameModeParameters[] gameModes = null;
    }

    public static GameModeManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<GameModeManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    public GameModeParameters CurrentMode {
        get => _currentMode;
        set => _currentMode = value;
    }

    /// <summary>
    /// The Unity object bool check makes these false while no mode is set. Ids are compared as
    /// exact, case-sensitive strings.
    /// </summary>
    public bool IsModeTimer => _currentMode && _currentMode.id == "Timer";

    public bool IsModeSpeedRun => _currentMode && _currentMode.id == "SpeedRun";

    public bool IsModeBattleRoyale => _currentMode && _currentMode.id == "BattleRoyale";

    void Awake() {
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        } else if (_instance != this) {
            Destroy(gameObject);
            return;
        }
    }

    public void SetLastMode(string id) {
        _currentMode = GetModeWithId(id);
    }

    private GameModeParameters GetModeWithId(string id) {
        foreach (var mode in references.gameModes)
            if (mode.id == id)
                return mode;

        // An id that matches no configured mode falls back to the default asset.
        return references.defaultMode;
    }
}
