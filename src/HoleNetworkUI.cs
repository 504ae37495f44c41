/*
 * Network UI that only reports an error. Awake logs kWrongBuildPlatformMessage, and OnEnable hides
 * the main and peer-list panels and shows the error panel.
 */
using LostPolygon.Apple.LocalMultiplayer.Demos;
using LostPolygon.Apple.LocalMultiplayer.Networking;
using UnityEngine;
using UnityEngine.UI;

public class HoleNetworkUI : DemoGuiBase
{
    public AppleLocalMultiplayerNetworkManagerHelper AppleLocalMultiplayerNetworkManagerHelper;
    public HoleNetworkManager HoleNetworkManager;
    public PeerBrowserController CustomDeviceBrowser;

    public GameObject UIPanelGameObject;
    public GameObject ErrorUIPanelGameObject;

    public GameObject SessionPeerListPanelGameObject;
    public GameObject StartServerButtonGameObject;
    public GameObject ConnectToServerButtonGameObject;
    public GameObject DisconnectButtonGameObject;
    public Text SessionPeerListText;

    private void Awake()
    {
        Debug.LogError(kWrongBuildPlatformMessage);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // These run after base.OnEnable, so these panel states are the last ones set when the UI
        // is enabled.
        UIPanelGameObject.SetActive(false);
        SessionPeerListPanelGameObject.SetActive(false);
        ErrorUIPanelGameObject.SetActive(true);
    }

}
