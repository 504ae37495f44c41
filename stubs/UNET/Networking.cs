// Stand-in for UNET (UnityEngine.Networking): the surface the old networked classes use. No networking
// happens: there is no server and no local network player.
using System;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer
        {
            get { return false; }
        }
    }

    public class NetworkLobbyPlayer : NetworkBehaviour
    {
    }

    public class NetworkManager : MonoBehaviour
    {
        public virtual void OnStartServer()
        {
        }

        public virtual void OnServerReady(NetworkConnection conn)
        {
        }

        public virtual void OnStartClient(NetworkClient client)
        {
        }

        public virtual void OnStopClient()
        {
        }
    }

    public class NetworkConnection
    {
    }

    public class NetworkClient
    {
    }

    public static class NetworkServer
    {
        public static bool active
        {
            get { return false; }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerCallbackAttribute : Attribute
    {
    }
}
