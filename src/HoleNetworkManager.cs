/*
 * Starting a client initialises the game and stopping one calls LoadHome, each after the base
 * class runs. The server callbacks only defer to the base class.
 */
using Lean.Pool;
using LostPolygon.Apple.LocalMultiplayer.Networking;
using UnityEngine.Networking;

public class HoleNetworkManager : AppleLocalMultiplayerNetworkManager
{

    // Server callbacks

    public override void OnStartServer()
    {
        base.OnStartServer();
    }

    public override void OnServerReady(NetworkConnection connection)
    {
        base.OnServerReady(connection);
    }

    // Client callbacks
    public override void OnStartClient(NetworkClient client)
    {
        base.OnStartClient(client);
        BaseGameManager.Instance.GameInit();
    }

    public override void OnStopClient()
    {
        base.OnStopClient();
        BaseGameManager.Instance.LoadHome();
    }

}
