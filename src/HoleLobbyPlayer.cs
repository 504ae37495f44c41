using UnityEngine.Networking;

/// <summary>
/// A player waiting in the network lobby; HoleLobbyHook gives its name, skin and rank to the hole
/// spawned for it.
/// </summary>
public class HoleLobbyPlayer : NetworkLobbyPlayer
{
    public string playerName;
    public int playerSkin;
    public int playerRank;
}
