// Stand-in for More Effective Coroutines (MEC): coroutines yielding the time to resume at, run on
// the stand-in engine's clock in the Update or LateUpdate segment (EngineLoop.OnUpdate/OnLateUpdate).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public enum Segment { Update, LateUpdate }

    public static class Timing
    {
        // Absorbs float rounding of the summed frame times, so a 1 s wait is exactly 30 frames.
        const float Epsilon = 0.001f;
        static readonly List<IEnumerator<float>> _update = new List<IEnumerator<float>>();
        static readonly List<IEnumerator<float>> _lateUpdate = new List<IEnumerator<float>>();

        static Timing()
        {
            EngineLoop.OnUpdate += () => Step(_update);
            EngineLoop.OnLateUpdate += () => Step(_lateUpdate);
            EngineLoop.OnReset += () => { _update.Clear(); _lateUpdate.Clear(); };
        }

        public static float WaitForSeconds(float waitTime)
        {
            return Time.time + waitTime;
        }

        // The first step runs at once, up to the first yield.
        public static void RunCoroutine(IEnumerator<float> coroutine, Segment segment = Segment.Update)
        {
            if (MoveNext(coroutine))
                (segment == Segment.Update ? _update : _lateUpdate).Add(coroutine);
        }

        static void Step(List<IEnumerator<float>> coroutines)
        {
            foreach (IEnumerator<float> coroutine in coroutines.ToArray())
                if (coroutines.Contains(coroutine) && Time.time >= coroutine.Current - Epsilon && !MoveNext(coroutine))
                    coroutines.Remove(coroutine);
        }

        static bool MoveNext(IEnumerator<float> coroutine)
        {
            try
            {
                return coroutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }
    }

    public static class MECExtensionMethods
    {
        // Ends the coroutine once the object is destroyed or inactive.
        public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject)
        {
            while (gameObject && gameObject.activeInHierarchy && coroutine.MoveNext())
                yield return coroutine.Current;
        }
    }
}
