/*
 * Switches its own object off as soon as it wakes.
 */
using UnityEngine;

public class UITrademark : MonoBehaviour {
    private void Awake() {
        gameObject.SetActive(false);
    }
}
