/*
 * Holds the one OK/Cancel toast, hides it at start and forwards show requests to it.
 */
using System;
using App.Scripts.Toast;
using UnityEngine;

namespace App.Scripts.Toast
{
    public class ToastManager : MonoBehaviour
    {
        public ToastOKCancel toastOkCancel;

        private void Awake()
        {
            // Starts hidden, so the toast appears only when ShowOKCancel is called.
            toastOkCancel.Hide();
        }

        public void ShowOKCancel(string msg, Action<bool> handler)
        {
            toastOkCancel.Show(msg, handler);
        }
    }
}
