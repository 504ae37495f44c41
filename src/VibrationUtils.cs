/*
 * Wraps the handheld's vibration in one static call.
 */
using UnityEngine;

public static class VibrationUtils
{
    public static void StrongVibrate()
    {
        Handheld.Vibrate();
    }
}
