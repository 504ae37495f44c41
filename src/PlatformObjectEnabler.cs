using UnityEngine;
using UnityEngine.UI;

# pragma warning disable 0649

public class PlatformObjectEnabler : MonoBehaviour
{
    public GameObject[] iOSObjects;
    public GameObject[] androidObjects;

    private void Awake()
    {
        // Applied once in Awake; later changes to the arrays have no effect.
#if UNITY_IOS
        bool isIOS = true;
#else
        bool isIOS = false;
#endif
        foreach (var obj in iOSObjects)
        {
            obj.SetActive(isIOS);
        }
        
        foreach (var obj in androidObjects)
        {
            obj.SetActive(!isIOS);
        }
    }
}
