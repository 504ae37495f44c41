/*
 * Copies each lobby player's skin, name and rank onto the Hole of the game player the server
 * spawns for them once the game scene loads.
 */
using UnityEngine.Networking;
using UnityEngine;
using Prototype.NetworkLobby;

public class HoleLobbyHook : LobbyHook
{
    public override void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer)
    {
        HoleLobbyPlayer lobby = lobbyPlayer.GetComponent<HoleLobbyPlayer>();
        Hole hole = gamePlayer.GetComponent<Hole>();

        if (HoleLobbyManager.Instance.ForcedSkinIndex > 0)
        {
            hole.SetSkin(SkinManager.Instance.GetSkinWithIndex(HoleLobbyManager.Instance.ForcedSkinIndex));
            // A positive forced index overrides one player's lobby skin, then is reset so later
            // players get their own.
            HoleLobbyManager.Instance.ForcedSkinIndex = -1;
        }
        else
        {
            hole.SetSkin(SkinManager.Instance.GetSkinWithIndex(lobby.playerSkin));
        }

        hole.SetPseudo(lobby.playerName);
        hole.SetRank(lobby.playerRank);
    }
}
