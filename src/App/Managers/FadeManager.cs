/*
 * Runs a MEC coroutine that pulses an Image's alpha between opaque and transparent until Stop
 * clears a shared flag. Because the flag is static, one Stop ends every running pulse, and each
 * call to Start sets the flag back to true.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

namespace App.Managers
{
    public static class FadeManager
    {
        static bool keepFading = false;

        public static IEnumerator<float> Start(Image image)
        {
            keepFading = true;
            bool fadeAway = true;

            while(keepFading) {
                if (fadeAway)
                {
                    // Each frame moves alpha by that frame's time, so one fade lasts about a
                    // second. The flag is checked only between whole fades, so Stop takes effect
                    // once the current fade ends.
                    for(float i = 1f; i >= 0; i -= Time.deltaTime)
                    {
                        // The colour is set to white, so any tint on the image is replaced.
                        image.color = new Color(1f, 1f, 1f, i);
                        yield return Timing.WaitForOneFrame;
                    }
                }
                else
                {
                    for(float i = 0f; i <= 1f; i += Time.deltaTime)
                    {
                        image.color = new Color(1f, 1f, 1f, i);
                        yield return Timing.WaitForOneFrame;
                    }
                }

                fadeAway = !fadeAway;
            }

            image.color = new Color(1f, 1f, 1f, 255f);
        }

        public static void Stop()
        {
            keepFading = false;
        }
    }
}
