// Stand-in for the UNET lobby sample (Prototype.NetworkLobby): the hook that passes lobby data to a game player.
using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    public abstract class LobbyHook : MonoBehaviour
    {
        public abstract void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer);
    }
}
