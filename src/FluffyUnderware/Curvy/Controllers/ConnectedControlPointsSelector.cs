using UnityEngine;
using FluffyUnderware.DevTools;

namespace FluffyUnderware.Curvy.Controllers
{
    /// <summary>
    /// Add as a component and implement SelectConnectedControlPoint to choose where a
    /// SplineController continues at a connection.
    /// </summary>
    public abstract class ConnectedControlPointsSelector : MonoBehaviour
    {
        /// <summary>
        /// Selects a ControlPoint that is connected to <paramref name="currentControlPoint"/>
        /// </summary>
        /// <param name="caller">The calling SplineController</param>
        /// <param name="connection">The CurvyConnection that's currently processing</param>
        /// <param name="currentControlPoint">The ControlPoint currently processed</param>
        /// <returns>The ControlPoint to continue on or null</returns>
        public abstract CurvySplineSegment SelectConnectedControlPoint(SplineController caller, CurvyConnection connection, CurvySplineSegment currentControlPoint);
    }
}
