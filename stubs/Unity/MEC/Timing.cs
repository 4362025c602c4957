// Stand-in for the More Effective Coroutines package: its coroutines run in the player loop of the
// Unity stand-in. A wait is handed to the loop with the value that the coroutine yields.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle
    {
        internal Routine routine;
    }

    public static class Timing
    {
        public const float WaitForOneFrame = float.NegativeInfinity;

        static Func<bool> wait;

        /// <summary>
        /// Runs the coroutine at once to its first yield, then in each frame.
        /// </summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            return new CoroutineHandle { routine = new Routine(coroutine) };
        }

        /// <summary>
        /// Starts the coroutine; the caller that yields this waits until it ends.
        /// </summary>
        public static float WaitUntilDone(IEnumerator<float> coroutine)
        {
            var routine = new Routine(coroutine);
            return Hold(() => routine.done);
        }

        public static float WaitUntilDone(AsyncOperation operation)
        {
            return Hold(() => operation.isDone);
        }

        public static float WaitForSeconds(float waitTime)
        {
            float until = Time.realtimeSinceStartup + waitTime;
            return Hold(() => Time.realtimeSinceStartup >= until);
        }

        public static void KillCoroutines(CoroutineHandle handle)
        {
            if (handle.routine != null)
            {
                handle.routine.done = true;
            }
        }

        static float Hold(Func<bool> until)
        {
            wait = until;
            return float.NaN;
        }

        internal static Func<bool> TakeWait()
        {
            Func<bool> until = wait;
            wait = null;
            return until;
        }
    }
}
