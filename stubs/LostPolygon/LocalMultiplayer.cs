// Stand-in for LostPolygon's Apple Local Multiplayer plug-in (UNET over Apple peer-to-peer): the
// network manager, helper, peer browser and demo GUI base the old network UI uses. No networking happens.
using UnityEngine;
using UnityEngine.Networking;

namespace LostPolygon.Apple.LocalMultiplayer.Networking
{
    public class AppleLocalMultiplayerNetworkManager : NetworkManager
    {
    }

    public class AppleLocalMultiplayerNetworkManagerHelper : MonoBehaviour
    {
    }

    public class PeerBrowserController : MonoBehaviour
    {
    }
}

namespace LostPolygon.Apple.LocalMultiplayer.Demos
{
    public class DemoGuiBase : MonoBehaviour
    {
        protected const string kWrongBuildPlatformMessage = "Apple Local Multiplayer needs an iOS or tvOS build.";

        protected virtual void OnEnable()
        {
        }
    }
}
