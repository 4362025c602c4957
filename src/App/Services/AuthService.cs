/*
 * Calls the auth endpoints. Login posts a password-grant form and gives its callback either an
 * error message or the deserialized VOAuth. Logout posts with the stored token. RequestRefresh
 * replaces the tokens. Login and Logout are plain IEnumerator coroutines, while RequestRefresh
 * yields floats for the MEC Timing scheduler and gives no result directly: it writes to
 * DataManager.auth, or sets DataManager.refreshTokenNetWorkError on failure, and the calling
 * service must read and clear that flag.
 */
using App.Enums;
using App.Managers;
using App.VO;
using MEC;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace App.Services
{
    public static class AuthService
    {
        const string URL_LOGIN = "https://api.gallery.example/api/auth/login";
        const string URL_LOGOUT = "https://api.gallery.example/api/auth/logout";
        const string URL_REFRESH = "https://api.gallery.example/api/auth/refresh";

        public static IEnumerator Login(string username, string password, Action<string, VOAuth> handler)
        {
            WWWForm form = new WWWForm();
            form.AddField(EnumFields.GRANT_TYPE, "password");
            form.AddField(EnumFields.USERNAME, username);
            form.AddField(EnumFields.PASSWORD, password);

            using (UnityWebRequest www = UnityWebRequest.Post(URL_LOGIN, form))
            {
                yield return www.SendWebRequest();

                // Transport failures and HTTP error statuses get the same retry message, and the
                // details go only to the log.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    handler("Network Error. Try Again!", null);
                }
                else
                {
                    VOAuth auth;
                    try
                    {
                        auth = JsonConvert.DeserializeObject<VOAuth>(www.downloadHandler.text);
                    }
                    catch
                    {
                        // Only a body that fails to deserialize gets the credentials message; a
                        // body that does deserialize is passed on as it is, with any missing
                        // fields left null.
                        handler("Invalid Username or Password.", null);
                        yield break;
                    }
                    handler(null, auth);
                }
            }
        }

        public static IEnumerator Logout(Action<string> handler)
        {
            using (UnityWebRequest www = UnityWebRequest.Post(URL_LOGOUT, ""))
            {
                // The header value is TokenType, a space, then AccessToken, so Bearer and abc give
                // "Bearer abc"; DataManager.auth must be set before this runs.
                www.SetRequestHeader("Authorization", DataManager.auth.TokenType + " " + DataManager.auth.AccessToken);
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    handler("Network Error. Try Again!");
                }
                else
                {
                    handler(null);
                }
            }
        }

        //work as service but used as part of other service
        public static IEnumerator<float> RequestRefresh()
        {
            WWWForm form = new WWWForm();
            form.AddField(EnumFields.REFRESH_TOKEN, DataManager.auth.RefreshToken);

            using (UnityWebRequest www = UnityWebRequest.Post(URL_REFRESH, form))
            {
                yield return Timing.WaitUntilDone(www.SendWebRequest());

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    // The flag is set here and never cleared here, so callers clear it after
                    // reading it.
                    DataManager.refreshTokenNetWorkError = true;
                }
                else
                {
                    var newAuth = Newtonsoft.Json.Linq.JObject.Parse(www.downloadHandler.text);

                    // Both tokens are overwritten in place on the shared auth object, so the next
                    // Authorization header uses the new access token; TokenType is kept.
                    DataManager.auth.RefreshToken = newAuth[EnumFields.REFRESH_TOKEN].ToString();
                    DataManager.auth.AccessToken = newAuth[EnumFields.ACCESS_TOKEN].ToString();
                }
            }
        }
    }
}
