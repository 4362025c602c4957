/*
 * Base class for the screens. It gives them shortcuts to the shared indicator, alert, toast and
 * screen manager, and one way to report a VOError. A network error's alert calls
 * HandleNetworkError when OK is pressed. Subclasses override it, with ScreenEvent and ScreenSet
 * fetching again and ScreenImages stopping its upload.
 */
using UnityEngine;
using TMPro;
using Newtonsoft.Json;
using App.Managers;
using App.VO;
using App.Enums;
using App.Scenes;
using App.Scripts.Alert;
using App.Scripts.BusyIndicator;
using Newtonsoft.Json.Linq;
using App.Scripts.Toast;

namespace App.Scripts.Base
{
    public class BaseScript : MonoBehaviour
    {
        public BusyIndicatorScript BusyIndicator
        {
            // Read through StartScript.Instance, so StartScript must have woken before a screen
            // uses these shortcuts.
            get { return StartScript.Instance.busyIndicator; }
        }

        public AlertScript Alert
        {
            get { return StartScript.Instance.alert; }
        }

        public ToastManager ToastManager
        {
            get { return StartScript.Instance.ToastManager; }
        }

        public ScreenManager ScreenManager
        {
            get { return ScreenManager.Instance; }
        }

        protected void ErrorHandler(VOError error)
        {
            // Only network errors get the follow-up callback. Any other error just shows its
            // message.
            if (error.type == EnumErrors.NETWORK)
            {
                Alert.ShowOK(error.msg, HandleNetworkError);
            }
            else
            {
                Alert.ShowOK(error.msg);
            }
        }

        /// <summary>
        /// Does nothing by default, so a network error on a screen without an override only shows
        /// the alert.
        /// </summary>
        protected virtual void HandleNetworkError()
        {

        }
    }
}
