/*
 * Keeps the lobby's on-screen player list. Each added HoleLobbyPlayer gets a copy of the row
 * prefab placed under the prefab's parent, and the remaining-slots label is recomputed after every
 * add. The local player's row goes first and is linked to the separate local panel, while any
 * other row pushes the slots label's parent to the end. Only the first Awake sets Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILobbyPlayerList : MonoBehaviour
{
    public static UILobbyPlayerList Instance;
    public UILobbyPlayer localPlayer;
    public UILobbyPlayer networkPlayerPrefab;
    public Text remainingSlots;
    List<UILobbyPlayer> _currentPlayers = new List<UILobbyPlayer>();

    void Awake()
    {
        // A second list leaves Instance pointing at the first one.
        if (Instance != null)
        {
            return;
        }

        Instance = this;
    }

    public int GetPlayerCount()
    {
        return _currentPlayers.Count;
    }

    public UILobbyPlayer AddPlayer(HoleLobbyPlayer p)
    {
        UILobbyPlayer row = null;
        row = Instantiate(networkPlayerPrefab, networkPlayerPrefab.transform.parent);
        row.gameObject.SetActive(true);

        if (p.isLocalPlayer)
        {
            row.transform.SetAsFirstSibling();
            (row as UILobbyNetworkPlayer)._localPlayer = localPlayer;
            localPlayer.SetLobbyPlayer(p);
        }
        else
        {
            remainingSlots.transform.parent.SetAsLastSibling();
        }

        row.SetLobbyPlayer(p);
        _currentPlayers.Add(row);

        // Seven is the slot total used here: with 6 rows, slotsLeft is 1 and the singular text is
        // used; with 7 or more, slotsLeft is 0 or negative and still takes the singular string.
        int slotsLeft = 7 - _currentPlayers.Count;
        if (slotsLeft < 2)
        {
            remainingSlots.text = string.Format(LocalizationManager.GetTranslation("TXT_MULTI_REMAINING_SLOT"), slotsLeft);
        }
        else
        {
            remainingSlots.text = string.Format(LocalizationManager.GetTranslation("TXT_MULTI_REMAINING_SLOTS"), slotsLeft);
        }
        return row;
    }

    public void RemovePlayer(UILobbyPlayer p)
    {
        if (p)
        {
            _currentPlayers.Remove(p);

            // The local panel is never destroyed here; any other row is removed from the list and
            // destroyed.
            if (p != localPlayer)
            {
                Destroy(p.gameObject);
            }
        }
    }
}
