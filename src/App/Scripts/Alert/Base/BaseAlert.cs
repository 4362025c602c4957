/*
 * Shared base for the alerts. It holds the message text and the callbacks, and it shows or hides
 * the alert together with its parent object.
 */
using System;
using UnityEngine;
using TMPro;

namespace App.Scripts.Alert.Base
{
    public class BaseAlert : MonoBehaviour
    {
        public TextMeshProUGUI inputMessage;
        protected Action handlerOK;
        protected Action<bool> handlerOKCancel;

        /// <summary>
        /// The parent must be enabled as well, or the alert would stay hidden under an inactive
        /// parent.
        /// </summary>
        protected void Init()
        {
            this.gameObject.SetActive(true);
            this.gameObject.transform.parent.gameObject.SetActive(true);
        }

        public void Hide()
        {
            // Hides the parent together with the alert, so both become hidden again.
            this.gameObject.SetActive(false);
            this.gameObject.transform.parent.gameObject.SetActive(false);
        }
    }
}
