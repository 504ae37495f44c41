/*
 * Keeps one App object alive across scene loads and sets a 30 fps target with single-touch input.
 * In Start it copies the saved skin, game mode and map from PlayerData into the live managers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class App : MonoBehaviour {
    public static App Instance = null;
    
    public int currentSkinIndex = -1;
    public bool hasUnlockedSkin = false;

    public ABTests AbTests = new ABTests();
    
    public bool enableBigStart = false;

    public class ABTests {
        public bool StartBigger = false;
    }
    
    private void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
            return;
        }

        Application.targetFrameRate = 30;
        Input.multiTouchEnabled = false;
    }

    void Start() {
        currentSkinIndex = PlayerData.Instance.Skin;
        GameModeManager.Instance.SetLastMode(PlayerData.Instance.LastMode);
        MapManager.Instance.SetLastMap(PlayerData.Instance.LastMap);
    }
}
