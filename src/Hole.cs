using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A player or bot hole: its level, xp and points, a size and speed that grow with the level, its
/// skin, pseudo and crown, and its death.
/// </summary>
public class Hole : MonoBehaviour
{
    [Serializable]
    public class EditorReferences
    {
        /// <summary>
        /// Scaled to Size: holds the mouth, the pipe with its triggers, the core and the skin container.
        /// </summary>
        public Transform sizeTransform;
        public Transform skinContainer;
        public HoleTrigger holeTrigger;
        public HoleCrown crown;
        public Text pseudoText;

        /// <summary>
        /// Put on the hole's own layer, so only what falls into this hole meets them (pipe walls,
        /// PipeBottom, PipeDestroy).
        /// </summary>
        public GameObject[] layerObjects;
    }

    public const int MAX_LEVEL = 20;
    public const float MIN_SIZE = 3f;
    public const float MAX_SIZE = 40f;
    public const float MIN_SPEED = 1f;
    public const float MAX_SPEED = 1.5f;
    public const float SPEED_BONUS = 0.1f;
    public const float RESPAWN_DELAY = 5f;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private int _level;
    private int _xp;
    private int _points;
    private int _rank;
    private int _size;
    private float _speedBonus;
    private bool _isDead;
    private string _pseudo = string.Empty;
    private Quaternion _rotation = Quaternion.identity;
    private HoleSkin _skin;
    private SkinParameters _currentSkinParameters;

    public int PlayerId { get; set; }
    public bool IsLocalPlayer { get; set; }
    public bool IsBot { get; set; }
    public bool IsDead => _isDead;
    public string Pseudo => _pseudo;
    public int Rank => _rank;
    public int Level => _level;
    public int Points => _points;
    public int Size => _size;
    public float Speed => Mathf.Lerp(MIN_SPEED, MAX_SPEED, SizeRatio) + _speedBonus;
    public SkinParameters CurrentSkinParameters => _currentSkinParameters;
    public Vector3 CurrentPosition => transform.position;
    public Vector3 ForwardDirection => _rotation * Vector3.forward;
    public UnityEvent<int> OnLevelChanged { get; } = new UnityEvent<int>();

    /// <summary>
    /// Ready once its skin is set (older networked start).
    /// </summary>
    public bool IsReady => _skin != null;

    /// <summary>
    /// 0 at level 1, 1 at MAX_LEVEL.
    /// </summary>
    private float SizeRatio => (_level - 1) / (float)(MAX_LEVEL - 1);

    public void SetPseudo(string pseudo)
    {
        _pseudo = pseudo;
        references.pseudoText.text = pseudo;
    }

    public void SetRank(int rank)
    {
        _rank = rank;
    }

    public void SetSkin(SkinParameters skin)
    {
        if (_skin != null)
            Destroy(_skin.gameObject);

        _currentSkinParameters = skin;
        _skin = Instantiate(skin.skinPrefab, references.skinContainer);
        _skin.transform.localRotation = Quaternion.Euler(skin.startRotation);
        _skin.SetSize(SizeRatio);
        references.pseudoText.color = skin.mainColor;
    }

    public void ShowCrown(bool show)
    {
        references.crown.gameObject.SetActive(show);
    }

    /// <summary>
    /// Index 0 to 6 gives layer InHole1 to InHole7: what enters the mouth turns to it and falls
    /// into this hole's pipe only.
    /// </summary>
    public void SetHoleLayerIndex(int index)
    {
        string layerName = string.Format("InHole{0}", index + 1);
        int layer = LayerMask.NameToLayer(layerName);

        foreach (GameObject layerObject in references.layerObjects)
        {
            layerObject.layer = layer;
        }

        references.holeTrigger.SetLayerOnEnter(layerName);
    }

    public void SetRotation(Quaternion rotation)
    {
        _rotation = rotation;

        if (_skin != null && _currentSkinParameters.enableRotation)
            _skin.SetRotation(rotation);
    }

    public void TranslatePosition(Vector3 delta)
    {
        transform.position += delta;
    }

    public void AddPoints(int points)
    {
        _points += points;
    }

    /// <summary>
    /// xp is counted in total. currentLevelXp is the total that ends the current level and
    /// nextLevelXp the one that ends the next; -1 past the last level. With 8 xp at level 1
    /// (bounds 10 and 17), 5 more give 13: level 2.
    /// </summary>
    public void AddXp(int xp, int currentLevelXp, int nextLevelXp)
    {
        _xp += xp;

        if (currentLevelXp < 0 || _xp < currentLevelXp)
            return;

        SetLevel(nextLevelXp >= 0 && _xp >= nextLevelXp ? _level + 2 : _level + 1);
    }

    /// <summary>
    /// Clamped to 1..MAX_LEVEL; the size, the mouth and the skin follow, and OnLevelChanged is
    /// raised when the level changes.
    /// </summary>
    public void SetLevel(int level)
    {
        level = Mathf.Clamp(level, 1, MAX_LEVEL);
        if (level == _level)
            return;

        _level = level;
        _size = Mathf.RoundToInt(Mathf.Lerp(MIN_SIZE, MAX_SIZE, SizeRatio));

        references.sizeTransform.localScale = Vector3.one * _size;
        references.holeTrigger.SetMinimumSize(_level);
        references.crown.SetSize(SizeRatio);
        if (_skin != null)
            _skin.SetSize(SizeRatio);

        OnLevelChanged.Invoke(_level);
    }

    /// <summary>
    /// The hole disappears (nothing falls in, it can neither eat nor be eaten). With respawn
    /// (Timer mode) it comes back on a spawn position RESPAWN_DELAY seconds later, and the local
    /// player sees the death panel meanwhile; without, it is out for good (Battle Royale).
    /// </summary>
    public void Die(bool respawn)
    {
        _isDead = true;
        references.sizeTransform.gameObject.SetActive(false);
        ShowCrown(false);

        if (!respawn)
            return;

        if (IsLocalPlayer)
            global::hole.defaultgame.UIManager.Instance.DeathComponent.Show();

        Invoke(nameof(Respawn), RESPAWN_DELAY);
    }

    /// <summary>
    /// Back at a random spawn position of the map, away from the hole that killed it.
    /// </summary>
    private void Respawn()
    {
        Transform[] positions = Map.Instance.GetSpawnPoints(UnityEngine.Random.Range(0, Map.Instance.spawnPoints.Length));
        transform.position = positions[UnityEngine.Random.Range(0, positions.Length)].position;
        _isDead = false;
        references.sizeTransform.gameObject.SetActive(true);

        if (IsLocalPlayer)
            global::hole.defaultgame.UIManager.Instance.DeathComponent.Hide();
    }

    // ---
    // Older networked game (NetworkGameManager, global UIManager)
    // ---

    public void CallCmdIncreaseSize()
    {
        SetLevel(_level + 1);
    }

    public void CallCmdIncreaseSpeed()
    {
        _speedBonus += SPEED_BONUS;
    }

    /// <summary>
    /// Turns the map, puts the hole on its spawn position and lets it move.
    /// </summary>
    public void RpcGameStart(int yRotation, int spawnIndex, int positionIndex)
    {
        Map.Instance.Rotate(yRotation);
        transform.position = Map.Instance.GetSpawnPoints(spawnIndex)[positionIndex].position;
        GetComponent<HoleController>().CanMove = true;

        if (IsLocalPlayer)
            UIManager.Instance.StartGame();
    }

    /// <summary>
    /// The local player's timer, with the alerts at 60, 30 and 10 seconds and each of the last five.
    /// </summary>
    public void RpcRemainingTime(int seconds)
    {
        if (!IsLocalPlayer)
            return;

        UIManager.Instance.SetRemainingTime(seconds);
        if (seconds == 60 || seconds == 30 || seconds == 10 || seconds < 6)
            UIManager.Instance.ShowRemainingTime(seconds);
    }
}
