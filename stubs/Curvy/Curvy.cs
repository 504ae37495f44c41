// Stand-in for Curvy splines (FluffyUnderware.Curvy, FluffyUnderware.DevTools): the spline, control
// point, controller and event types and the inspector attributes the game's Curvy files use.
using System;
using UnityEngine;

namespace FluffyUnderware.DevTools
{
    [Flags]
    public enum AttributeOptionsFlags { Compact = 1 }

    [AttributeUsage(AttributeTargets.Field)]
    public class LabelAttribute : Attribute
    {
        public LabelAttribute(string label)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class VectorExAttribute : Attribute
    {
        public int Precision;
        public AttributeOptionsFlags Options;

        public VectorExAttribute(string label)
        {
        }
    }

    public class UnityEventEx<T>
    {
    }
}

namespace FluffyUnderware.DevTools.Extensions
{
    // The game's Curvy files only import this namespace.
    public static class DTExtensions
    {
    }
}

namespace FluffyUnderware.Curvy.Utils
{
    // The game's Curvy files only import this namespace.
    public static class CurvyUtility
    {
    }
}

namespace FluffyUnderware.Curvy
{
    public enum ConnectionHeadingEnum { Minus = -1, Sharp = 0, Plus = 1, Auto = 2 }

    // A spline: its control points are its child objects, in order.
    public class CurvySpline : MonoBehaviour
    {
        public CurvySplineSegment FirstVisibleControlPoint
        {
            get
            {
                CurvySplineSegment[] points = GetComponentsInChildren<CurvySplineSegment>();
                return points.Length > 0 ? points[0] : null;
            }
        }

        public CurvySplineSegment LastVisibleControlPoint
        {
            get
            {
                CurvySplineSegment[] points = GetComponentsInChildren<CurvySplineSegment>();
                return points.Length > 0 ? points[points.Length - 1] : null;
            }
        }
    }

    public class CurvySplineSegment : MonoBehaviour
    {
        public CurvySpline Spline
        {
            get { return transform.parent != null ? transform.parent.GetComponent<CurvySpline>() : null; }
        }
    }

    public class CurvyConnection : MonoBehaviour
    {
    }

    public class CurvyEventArgs : EventArgs
    {
        public CurvyEventArgs(MonoBehaviour sender, object data)
        {
        }
    }

    public class CurvySplineMoveEventArgs : EventArgs
    {
    }
}

namespace FluffyUnderware.Curvy.Controllers
{
    public abstract class CurvyController : MonoBehaviour
    {
    }

    public class SplineController : CurvyController
    {
    }
}
