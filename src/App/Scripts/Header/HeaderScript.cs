/*
 * Handles the header buttons. Back returns to the previous screen. Logout asks for confirmation,
 * calls AuthService.Logout, and on success clears the session and shows the login screen.
 */
using UnityEngine;
using TMPro;
using App.Enums;
using App.Scripts.Base;
using App.VO;
using UnityEngine.SceneManagement;
using App.Managers;
using App.Services;

namespace App.Scripts.Header
{
    public class HeaderScript : BaseScript
    {
        public void ClickBack()
        {
            ScreenManager.Return();
        }

        public void ClickLogout()
        {
            // Cancelling the confirmation leaves the user signed in and makes no request.
            Alert.ShowOKCancel("Are you sure you want to Logout?", delegate (bool yes) {
                if (!yes)
                {
                    return;
                }

                BusyIndicator.Show();
                StartCoroutine(AuthService.Logout(LogoutHandler));
            });
        }

        void LogoutHandler(string error)
        {
            BusyIndicator.Hide();
            
            // A failed logout keeps the session and the current screen, and only shows the error.
            if(error != null)
            {
                Alert.ShowOK(error);
                return;
            }

            // The local session is cleared only after the server call succeeds.
            DataManager.Logout();
            ScreenManager.ShowScreen(EnumScreens.LOGIN);
        }
    }
}
