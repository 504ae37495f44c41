using UnityEngine;

/// <summary>
/// A map shown behind the lobby; HoleLobby keeps only the one of the chosen map active.
/// </summary>
public class LobbyBackgroundMap : MonoBehaviour
{
    [SerializeField]
    private string _mapId;

    public string MapId => _mapId;

    public void ActivateMap(bool active)
    {
        gameObject.SetActive(active);
    }
}
