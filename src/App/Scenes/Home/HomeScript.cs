/*
 * Asks the user to confirm before the application quits. A static handler is attached to
 * Application.wantsToQuit at load time. It cancels the first quit request and shows a confirmation
 * alert. Only after the user confirms does a second quit go through.
 */
using UnityEngine;
using App.Enums;
using App.Managers;
using App.Scripts.Base;
using App.VO;
using TMPro;

namespace App.Scenes.Home
{
    public class HomeScript : BaseScript
    {
        static bool forceClose = false;

        static bool WantsToQuit()
        {
            // A false return cancels this quit. Confirming sets forceClose and calls
            // Application.Quit again, and that second call returns true here.
            if(!forceClose)
            {
                StartScript.Instance.alert.ShowOKCancel("Are you sure you want to exit?", delegate (bool yes) {
                    if (yes)
                    {
                        forceClose = true;
                        Application.Quit();
                    }
                });

                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs once at startup with no scene object needed, so the quit hook is in place from
        /// launch.
        /// </summary>
        [RuntimeInitializeOnLoadMethod()]
        static void RunOnStart()
        {
            Application.wantsToQuit += WantsToQuit;
        }
    }
}
