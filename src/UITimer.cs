/*
 * Shows a second count as mm:ss; for example, 125 gives 02:05. Hours are dropped, so 3725 also
 * gives 02:05.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

# pragma warning disable 0649

public class UITimer : MonoBehaviour
{
    public Text timeText;

    public void SetTime(int seconds)
    {
        var span = new TimeSpan(0, 0, 0, seconds);

        timeText.text = string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
    }
}
