using System;
using UnityEngine;

/// <summary>
/// Anything a hole can swallow. Registers with the game manager, which adds the behaviour that
/// scores it. Points, SizeRequired and BotSizeRequired are on the hole level scale (1 to 20).
/// </summary>
public class FallingObject : MonoBehaviour
{
    public enum FallingObjectType
    {
        People,
        Vehicle,
        Building,
        Animal,
        Other,
    }

    [SerializeField]
    private FallingObjectType _objectType = FallingObjectType.Other;

    /// <summary>
    /// Free tags such as "PEOPLE_COP". An animal's first tag is its id and the second its name.
    /// </summary>
    [SerializeField]
    private string[] _objectTags = new string[0];

    /// <summary>
    /// Index of the score table: the points and xp the capture gives.
    /// </summary>
    [SerializeField]
    private int _points = 1;

    /// <summary>
    /// The lowest hole level this object falls into.
    /// </summary>
    [SerializeField]
    private int _sizeRequired = 1;

    /// <summary>
    /// The lowest level at which bots aim for it.
    /// </summary>
    [SerializeField]
    private int _botSizeRequired = 1;

    /// <summary>
    /// Pooled objects are switched off when captured, the others removed.
    /// </summary>
    [SerializeField]
    private bool _pooledObject = false;

    private Rigidbody _rigidbody;
    private FallingObjectTransparency _transparency;
    private bool _isTransparencyReady;
    private bool _isTransparent;

    public FallingObjectType ObjectType => _objectType;
    public string[] ObjectTags => _objectTags;
    public int Points => _points;
    public int SizeRequired => _sizeRequired;
    public int BotSizeRequired => _botSizeRequired;
    public bool PooledObject => _pooledObject;
    public bool IsTransparent => _isTransparent;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _transparency = GetComponent<FallingObjectTransparency>();
    }

    private void Start()
    {
        // Objects outside a game (no manager) only stand there.
        if (BaseGameManager.Instance)
            BaseGameManager.Instance.RegisterFallingObject(this);
    }

    private void OnDestroy()
    {
        if (BaseGameManager.Instance)
            BaseGameManager.Instance.UnregisterFallingObject(this);
    }

    public bool HasObjectTag(string objectTag)
    {
        return Array.IndexOf(_objectTags, objectTag) >= 0;
    }

    /// <summary>
    /// Raised by a hole's mouth as the object starts falling into it (true) or leaves it (false). A
    /// falling object stops being kinematic, so gravity takes it down the hole.
    /// </summary>
    public void RaiseFallingStateChanged(bool falling)
    {
        if (falling && _rigidbody)
            _rigidbody.isKinematic = false;
    }

    /// <summary>
    /// The transparent copy is made the first time it is needed.
    /// </summary>
    public void SetTransparent(bool transparent)
    {
        _isTransparent = transparent;

        if (_transparency == null)
            return;

        if (!_isTransparencyReady)
        {
            _transparency.Init();
            _isTransparencyReady = true;
        }

        _transparency.SetTransparent(transparent);
    }
}
