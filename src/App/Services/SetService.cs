/*
 * Fetches the sets of one event with the stored access token and passes them to a callback. It
 * runs as a coroutine. A transport or HTTP failure gives a network VOError. A body that does not
 * parse into sets is taken as an expired token. The coroutine then asks AuthService for a refresh
 * and runs once more with refreshed set to true, which limits it to a single retry. Each path ends
 * in exactly one handler call, with either an error or the sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using App.Managers;
using App.VO;
using App.Enums;
using MEC;
using App.Scripts.Alert;
using UIWidgets;
using Newtonsoft.Json.Linq;

namespace App.Services
{
    public static class SetService
    {
        /// <summary>
        /// refreshed is false on the first call and true only on the retry below.
        /// </summary>
        public static IEnumerator<float> GetSets(string eventId, Action<VOError, VOSet[]> handler, bool refreshed = false)
        {
            bool tokenExpired = false;
            VOSet[] sets = null;
            using (UnityWebRequest www = UnityWebRequest.Get("https://app.uploadhost.example/api/events/" + eventId + "/sets"))
            {
                // The header joins the token type and the access token with a space, as in "Bearer
                // abc".
                www.SetRequestHeader("Authorization", DataManager.auth.TokenType + " " + DataManager.auth.AccessToken);

                yield return Timing.WaitUntilDone(www.SendWebRequest());

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    handler(new VOError { msg = "Network Error. Try Again!", type = EnumErrors.NETWORK }, null);
                }
                else
                {
                    Debug.Log(www.downloadHandler.text);
                    try
                    {
                        JObject json = JsonConvert.DeserializeObject<JObject>(www.downloadHandler.text);
                        // A body that is not a JSON object, or has no data array, throws here and
                        // is caught below.
                        sets = json["data"].ToObject<VOSet[]>();
                    }
                    catch
                    {
                        tokenExpired = true;
                    }

                    if (tokenExpired && !refreshed)
                    {
                        yield return Timing.WaitUntilDone(AuthService.RequestRefresh());

                        // Reads the flag that the refresh call leaves. It is reset here so that
                        // the next request starts from false.
                        if (DataManager.refreshTokenNetWorkError)
                        {
                            DataManager.refreshTokenNetWorkError = false;
                            handler(new VOError { msg = "Network Error. Try Again!", type = EnumErrors.NETWORK }, null);
                        }
                        else
                        {
                            // The retry runs inside this using block, so the first request is
                            // disposed only after the retry finishes.
                            yield return Timing.WaitUntilDone(SetService.GetSets(eventId, handler, true));
                        }
                    }
                    else if (tokenExpired)
                    {
                        // The body did not parse with refreshed tokens either.
                        handler(new VOError { msg = "Network Error. Try Again!", type = EnumErrors.NETWORK }, null);
                    }
                    else
                    {
                        // Reached only when the body parsed, so sets holds the data array.
                        handler(null, sets);
                    }
                }
            }

        }
    }
}
