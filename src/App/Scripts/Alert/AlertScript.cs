/*
 * Gives one entry point for the two alert kinds and hides both when it starts. Screens reach it
 * through BaseScript.Alert.
 */
using System;
using UnityEngine;
using TMPro;

namespace App.Scripts.Alert
{
    public class AlertScript : MonoBehaviour
    {
        public AlertOKScript alertOK;
        public AlertOKCancelScript alertOkCancel;

        void Awake()
        {
            // Both alerts start hidden, so neither shows until a Show call.
            alertOK.Hide();
            alertOkCancel.Hide();
        }

        /// <summary>
        /// The handler defaults to null, for messages that need no follow-up.
        /// </summary>
        public void ShowOK(string msg, Action handler = null)
        {
            alertOK.Show(msg, handler);
        }

        public void ShowOKCancel(string msg, Action<bool> handler)
        {
            alertOkCancel.Show(msg, handler);
        }
    }
}
