// Stand-in for CnControls (on-screen joystick input): axes are held by the host (console `stick x y`).
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        static CnInputManager()
        {
            EngineLoop.OnReset += _axes.Clear;
        }

        public static float GetAxis(string axisName)
        {
            return _axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        // Host member (not CnControls API): what the joystick reports until changed or reset.
        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }
    }
}
