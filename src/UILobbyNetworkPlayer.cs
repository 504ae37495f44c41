/*
 * A lobby row that shows one player's name, rank medal and ready marker; when linked to the local
 * player's panel, it passes ready changes on to that panel too.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyNetworkPlayer : UILobbyPlayer
{
    public Text nameText;
    public Image rankImage;
    public GameObject readyObject;

    public UILobbyPlayer _localPlayer;

    public void SetColor(Color c)
    {
        nameText.color = c;
    }

    public override void SetPlayerName(string n)
    {
        nameText.text = n;
    }

    public override void SetRank(int r)
    {
        rankImage.sprite = PlayerManager.Instance.GetRankInfos(r).medal;
    }

    public override void SetReadyState(bool s)
    {
        // Returning when the marker already matches keeps repeated calls from forwarding the same
        // state to the linked panel again.
        if (readyObject.activeSelf == s)
        {
            return;
        }

        readyObject.SetActive(s);

        if (_localPlayer)
        {
            _localPlayer.SetReadyState(s);
        }
    }
}
