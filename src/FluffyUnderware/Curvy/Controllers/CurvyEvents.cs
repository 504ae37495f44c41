using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml.Schema;
#if CURVY_SUPPORT_ADVANCED_SERIALIZATION
using FluffyUnderware.Curvy.Serialization;
#endif
namespace FluffyUnderware.Curvy.Controllers
{
    #region --- Events ---

    [Serializable]
    public class ControllerEvent : FluffyUnderware.DevTools.UnityEventEx<CurvyController> { }

    public class CurvyControllerEventArgs : CurvyEventArgs
    {
        public readonly CurvyController Controller;

        public CurvyControllerEventArgs(MonoBehaviour sender, CurvyController controller) : base(sender, null)
        {
            Controller = controller;
        }
    }
    [Serializable]
    public class CurvySplineMoveEvent : FluffyUnderware.DevTools.UnityEventEx<CurvySplineMoveEventArgs> { }
    #endregion
}
