/*
 * A toast with OK and Cancel buttons. It works like the alert but stands on its own. Show sets the
 * message and callback and makes the toast and its parent visible. Each button passes its choice
 * to the callback and then hides both.
 */
using System;
using UnityEngine;
using TMPro;
using App.Scripts.Base;
using App.Managers;
using App.Services;
using App.VO;
using App.Enums;

namespace App.Scripts.Toast
{
    public class ToastOKCancel : MonoBehaviour
    {
        public TextMeshProUGUI inputMessage;
        private Action<bool> handlerOKCancel;

        void Init()
        {
            // The parent is enabled too, so the toast is not left under an inactive parent.
            this.gameObject.SetActive(true);
            this.gameObject.transform.parent.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
            this.gameObject.transform.parent.gameObject.SetActive(false);
        }

        public void Show(string msg, Action<bool> handler)
        {
            inputMessage.text = msg;
            handlerOKCancel = handler;

            Init();
        }

        public void ClickOK()
        {
            // The handler is called without a null check, so Show must have received one. It runs
            // before the toast hides.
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
