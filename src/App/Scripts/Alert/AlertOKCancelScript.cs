/*
 * A confirmation alert with OK and Cancel buttons. Show sets the message and the callback, then
 * makes the alert visible. Each button passes its choice to the callback and hides the alert.
 */
using System;
using UnityEngine;
using TMPro;
using App.Scripts.Alert.Base;

namespace App.Scripts.Alert
{
    public class AlertOKCancelScript : BaseAlert
    {
        public void Show(string msg, Action<bool> handler)
        {
            inputMessage.text = msg;
            handlerOKCancel = handler;

            Init();
        }

        public void ClickOK()
        {
            // The handler is called without a null check, so Show must have been given one. It
            // runs before the alert hides.
            handlerOKCancel(true);
            Hide();
        }

        public void ClickCancel()
        {
            handlerOKCancel(false);
            Hide();
        }
    }
}
