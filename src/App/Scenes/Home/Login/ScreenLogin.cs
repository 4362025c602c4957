/*
 * Signs the user in, automatically at start when credentials were remembered. ClickLogin checks
 * the form and calls AuthService.Login. On success, LoginHandler fetches the application info
 * before storing it, the tokens and the user in DataManager. It then opens the events screen.
 */
using App.Scripts.Base;
using App.VO;
using MEC;
using UIWidgets;
using TMPro;
using System;
using UnityEngine.UI;
using App.Enums;
using App.Managers;
using App.Scripts.Alert;
using App.Services;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace App.Scenes.Home.Login
{
    public class ScreenLogin : BaseScript
    {
        public TMP_InputField inputUsername;
        public TMP_InputField inputPassword;
        public Toggle inputRememberMe;

        string username;
        string password;
        bool rememberMe;

        void Start()
        {
            inputUsername.onSubmit.AddListener(OnSubmitTMProInput);
            inputPassword.onSubmit.AddListener(OnSubmitTMProInput);

            // A stored REMEMBER_ME of 1 fills in the saved username and password and submits them
            // at once. Otherwise the username field gets focus.
            if(PlayerPrefs.GetInt(EnumFields.REMEMBER_ME) == 1)
            {
                inputUsername.text = PlayerPrefs.GetString(EnumFields.USERNAME);
                inputPassword.text = PlayerPrefs.GetString(EnumFields.PASSWORD);
                ClickLogin();
            }
            else
            {
                inputUsername.Select();
            }
        }

        void OnSubmitTMProInput(string msg)
        {
            ClickLogin();
        }

        public void ClickLogin()
        {
            // The username is trimmed but the password is not, so spaces in a password are kept.
            username = inputUsername.text.Trim();
            password = inputPassword.text;
            // Copied to fields because LoginHandler reads them after the request finishes.
            rememberMe = inputRememberMe.isOn;

            // A username of only spaces becomes empty after trimming and is rejected here.
            if (string.IsNullOrEmpty(username))
            {
                Alert.ShowOK("Username is required.");
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                Alert.ShowOK("Password is required.");
                return;
            }

            BusyIndicator.Show();
            StartCoroutine(AuthService.Login(username, password, LoginHandler));
        }

        void LoginHandler(string error, VOAuth auth)
        {
            if(error != null)
            {
                BusyIndicator.Hide();
                Alert.ShowOK(error);
                return;
            }

            // The busy indicator stays up across this second request and is hidden only when the
            // app info arrives.
            Timing.RunCoroutine(BackendService.GetApplicationInfo(delegate (VOAppInfo info) {
                BusyIndicator.Hide();

                DataManager.appInfo = info;
                DataManager.auth = auth;
                DataManager.signedInUser = new VOUser { username = username, password = password };

                // Credentials are saved only when the toggle was on at submit time.
                if (rememberMe)
                {
                    DataManager.SaveLoginInfo();
                }

                ClearForm();
                ScreenManager.ShowScreen(EnumScreens.EVENT);
            }));
        }

        void ClearForm()
        {
            inputUsername.text = "";
            inputPassword.text = "";
            // The toggle goes back to on for the next sign-in, not to its previous state.
            inputRememberMe.isOn = true;
        }
    }
}
