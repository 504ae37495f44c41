using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lobby settings of the older networked version: feature flags read by the lobby screens and by
/// scene objects (maps, sea, green screen), the map unlock mode and the skin forced for a trial game.
/// Selecting a mode or a skin and starting a game go through GameModeManager, App and HomeManager.
/// </summary>
public class HoleLobbyManager : MonoBehaviour
{
    /// <summary>
    /// Timer, SpeedRun and BattleRoyale carry the ids of GameModeManager's modes.
    /// </summary>
    public enum GameMode
    {
        Single,
        Timer,
        Ranked,
        SpeedRun,
        BattleRoyale
    }

    public enum MapUnlockMode
    {
        DevelopmentMode,
        UnlockByRankFast,
        UnlockByRankSlow
    }

    private static HoleLobbyManager _instance = null;

    /// <summary>
    /// The game scenes hold no lobby manager while their maps still read its flags, so one with
    /// the default flags is made on first use.
    /// </summary>
    public static HoleLobbyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("HoleLobbyManager").AddComponent<HoleLobbyManager>();
            }

            return _instance;
        }
    }

    [Header("Features")]
    public bool EnableAchievements = true;
    public bool EnableMaps = true;
    public bool EnableMapSelector = false;
    public bool EnableSkinTrial = false;
    public bool DisableSkinPurchase = false;
    public bool DisableInGameMessage = false;
    public MapUnlockMode MapUnlock = MapUnlockMode.DevelopmentMode;

    [Header("Debug")]
    public bool EnableGround = true;
    public bool EnableGreenSea = false;
    public bool EnableGreenHole = false;

    /// <summary>
    /// Skin HoleLobbyHook gives the next hole that joins a game; -1 when none.
    /// </summary>
    public int ForcedSkinIndex = -1;

    public Button playButton;

    private void Awake()
    {
        if (_instance == null || _instance == this)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void EnablePlayButton(bool enable)
    {
        playButton.interactable = enable;
    }

    /// <summary>
    /// Low graphic settings: the meshes of the loaded scenes stop receiving shadows, as the flat
    /// sea does.
    /// </summary>
    public void UpdateAllMeshes()
    {
        foreach (MeshRenderer meshRenderer in FindObjectsOfType<MeshRenderer>())
        {
            meshRenderer.receiveShadows = !PlayerData.Instance.LowGraphicSettings;
        }
    }

    /// <summary>
    /// Starts a game in which the joining hole wears a skin the player does not own; the saved skin
    /// is left as it is.
    /// </summary>
    public void StartTrialGame(int skinIndex)
    {
        ForcedSkinIndex = skinIndex;
        HomeManager.Instance.Play();
    }
}
