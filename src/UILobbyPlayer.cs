/*
 * Base for lobby player views: subclasses draw name, rank medal and ready state, and
 * SetLobbyPlayer stores the HoleLobbyPlayer the view stands for.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UILobbyPlayer : MonoBehaviour
{
    protected HoleLobbyPlayer _lobbyPlayer;
    public abstract void SetPlayerName(string n);
    public abstract void SetRank(int r);
    public abstract void SetReadyState(bool s);

    public void SetLobbyPlayer(HoleLobbyPlayer p)
    {
        _lobbyPlayer = p;
    }
}
