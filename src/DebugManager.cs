using UnityEngine;

/// <summary>
/// Development switches.
/// </summary>
public class DebugManager : MonoBehaviour
{
    public static DebugManager Instance = null;

    /// <summary>
    /// Every skin usable without unlocking it.
    /// </summary>
    [SerializeField]
    private bool _testModeEnabled = false;

    public bool TestModeEnabled => _testModeEnabled;

    private void Awake()
    {
        Instance = this;
    }
}
