/*
 * A message alert with a single OK button and an optional callback.
 */
using System;
using UnityEngine;
using TMPro;
using App.Scripts.Alert.Base;

namespace App.Scripts.Alert
{
    public class AlertOKScript : BaseAlert
    {
        public void Show(string msg, Action handler)
        {
            inputMessage.text = msg;
            handlerOK = handler;

            Init();
        }

        public void ClickOK()
        {
            // A null handler is allowed, because ShowOK passes null when the caller gives none.
            handlerOK?.Invoke();
            Hide();
        }
    }
}
