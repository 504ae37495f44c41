using UnityEngine;
using UnityEngine.UI;

# pragma warning disable 0649

/// <summary>
/// Edge-of-screen marker pointing from the local player at a bot that is outside the camera view.
/// It keeps running while its content is hidden, so it needs no manager to refresh it.
/// </summary>
public class UIBotIndicator : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public GameObject content;
        public RectTransform arrowTransform;
        public Image arrowImage;
        public Text nameText;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private Camera _mainCamera;
    private RectTransform _rectTransform;
    private Transform _target;
    private Hole _owner;

    /// <summary>
    /// The bot this marker points at.
    /// </summary>
    public Hole Owner => _owner;

    private void Awake()
    {
        // Cached once, as UIIndicator does.
        _mainCamera = Camera.main;
        _rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// target is the transform the arrow points from (the local player), hole the bot it points at.
    /// </summary>
    public void Initialize(Transform target, Hole hole)
    {
        _target = target;
        _owner = hole;
        references.nameText.text = hole.Pseudo;
        references.nameText.color = hole.CurrentSkinParameters.mainColor;
        references.arrowImage.color = hole.CurrentSkinParameters.mainColor;
    }

    public void Remove()
    {
        Destroy(gameObject);
    }

    private void LateUpdate()
    {
        // Unity's null check also hides the marker once the bot or the player is destroyed.
        if (!_owner || !_target || _owner.IsDead)
        {
            references.content.SetActive(false);
            return;
        }

        var position = _owner.transform.position;

        // Limit tracking only on the area of the main camera
        if (position.z < _mainCamera.transform.position.z - 15)
        {
            position.z = _mainCamera.transform.position.z - 15;
        }

        // The marker only shows while the bot is outside the viewport rectangle.
        var pos = _mainCamera.WorldToViewportPoint(position);
        bool isOnScreen = pos.x >= 0 && pos.x <= 1 && pos.y >= 0 && pos.y <= 1;
        references.content.SetActive(!isOnScreen);
        if (isOnScreen) return;

        // The arrow (drawn pointing up) turns from the player's place on screen towards the bot.
        var from = _mainCamera.WorldToViewportPoint(_target.position);
        references.arrowTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, MathUtils.Vector2ToAngle(pos - from)));

        // Clamp position on screen
        pos.x = Mathf.Clamp(pos.x, 0.05f, 0.95f);
        pos.y = Mathf.Clamp(pos.y, 0.1f, 0.95f);
        _rectTransform.anchorMin = new Vector2(pos.x, pos.y);
        _rectTransform.anchorMax = new Vector2(pos.x, pos.y);
    }
}
