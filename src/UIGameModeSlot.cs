/*
 * Shows one game mode as a selectable slot built from a GameModeSlotDatas; Init must run before
 * SetState or a click, since both read the stored data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameModeSlot : MonoBehaviour 
{
	public Image icon;
	public Image background;
	public Text titleText;
	public Text descText;
	public GameObject tick;
	private GameModeSlotDatas _datas;

	public void Init(GameModeSlotDatas datas)
	{
		_datas = datas;

		titleText.text = datas.Title;
		descText.text = datas.Desc;
		icon.sprite = datas.IconSprite;
		tick.SetActive (false);
	}

	public Color SetState(HoleLobbyManager.GameMode gameMode)
	{
		// Selected slot: white text and icon on the mode's color at full size, returning that
		// color; any other slot is dimmed on black at 0.9 scale and returns white.
		if (_datas.GameMode == gameMode)
        {
            titleText.color = Color.white;
            descText.color = Color.white;
            icon.color = Color.white;
            background.color = _datas.Color;
            transform.localScale = Vector2.one;
			return _datas.Color;
		}
		else
		{
            titleText.color = ColorUtils.SetAlpha(Color.white, 0.6f);
            descText.color = _datas.Color;
            icon.color = _datas.Color;
            background.color = Color.black;
            transform.localScale = (Vector2.one * 0.9f);
			return Color.white;
		}
	}

	public void CALLBACK_BUTTON_OnClick()
	{
		// Stores the mode by its enum name, then lets HomeManager react to the change.
		GameModeManager.Instance.SetLastMode(_datas.GameMode.ToString());
		HomeManager.Instance.OnChangeGameMode();
	}
}

public partial class GameModeSlotDatas
{
	public HoleLobbyManager.GameMode GameMode;
	public Sprite IconSprite;
	public string Title;
	public string Desc;

	public GameModeSlotDatas(HoleLobbyManager.GameMode gameMode, Color color, Sprite iconSprite, string title, string desc)
	{
		this.GameMode = gameMode;
		this.Color = color;
		this.IconSprite = iconSprite;
		this.Title = title;
		this.Desc = desc;
	}
}
