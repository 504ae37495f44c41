/*
 * Turns an Auto connection heading into a concrete one based on where the follow-up control point
 * sits in its spline. Any other heading is returned unchanged.
 */
using System.Xml.Serialization;
using FluffyUnderware.DevTools.Extensions;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public static class ConnectionHeadingEnumMethods
    {
        public static ConnectionHeadingEnum ResolveAuto(this ConnectionHeadingEnum heading, CurvySplineSegment followUp)
        {
            if (heading == ConnectionHeadingEnum.Auto)
            {
                // The first visible point heads Plus, the last visible point heads Minus, and any
                // point between becomes Sharp. A point that is both first and last resolves to
                // Plus because that check runs first.
                if (followUp.Spline.FirstVisibleControlPoint == followUp)
                    heading = ConnectionHeadingEnum.Plus;
                else if (followUp.Spline.LastVisibleControlPoint == followUp)
                    heading = ConnectionHeadingEnum.Minus;
                else
                    heading = ConnectionHeadingEnum.Sharp;
            }
            return heading;
        }
    }
}
