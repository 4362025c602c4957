/*
 * Fetches the event list with the stored token and gives the callback either a VOError or the
 * parsed events. A body that yields no data array is treated as an expired token. The coroutine
 * then waits on AuthService.RequestRefresh and calls itself once more with refreshed set to true.
 * Each path calls the handler once, because the retry owns the callback and the outer call only
 * waits for it.
 */
using App.Managers;
using App.VO;
using MEC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace App.Services
{
    public static class EventService
    {
        public const string URL_EVENTS = "https://api.gallery.example/api/events";

        /// <summary>
        /// A body that fails to parse as an object with a data array counts as an expired token:
        /// the tokens are refreshed and the request sent again, once.
        /// </summary>
        public static IEnumerator<float> GetEvents(Action<VOError, VOEvent[]> handler, bool refreshed = false)
        {
            bool tokenExpired = false;
            VOEvent[] events = null;

            using (UnityWebRequest www = UnityWebRequest.Get(URL_EVENTS))
            {
                www.SetRequestHeader("Authorization", DataManager.auth.TokenType + " " + DataManager.auth.AccessToken);
                yield return Timing.WaitUntilDone(www.SendWebRequest());

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    handler(new VOError() { msg = "Network Error. Try Again!", type = Enums.EnumErrors.NETWORK }, null);
                }
                else
                {
                    Debug.Log(www.downloadHandler.text);

                    try
                    {
                        JObject json = JsonConvert.DeserializeObject<JObject>(www.downloadHandler.text);
                        // A body that is not a JSON object, is empty, or has no data key throws
                        // here and sets tokenExpired in the catch.
                        events = json["data"].ToObject<VOEvent[]>();
                    }
                    catch
                    {
                        //expired token
                        tokenExpired = true;
                    }

                    // refreshed stops the loop: a second parse failure goes to the final error
                    // branch instead of refreshing again.
                    if (tokenExpired && !refreshed)
                    {
                        yield return Timing.WaitUntilDone(AuthService.RequestRefresh());

                        if (DataManager.refreshTokenNetWorkError)
                        {
                            // The shared flag is cleared before reporting, so the next refresh by
                            // any service starts without a stale error.
                            DataManager.refreshTokenNetWorkError = false;
                            handler(new VOError() { msg = "Network Error. Try Again!", type = Enums.EnumErrors.NETWORK }, null);
                        }
                        else
                        {
                            // This is a nested call with the same handler, and the outer request
                            // stays open inside its using block until the retry finishes.
                            yield return Timing.WaitUntilDone(GetEvents(handler, true));
                        }
                    }
                    else if (tokenExpired)
                    {
                        // The body did not parse with refreshed tokens either.
                        handler(new VOError() { msg = "Network Error. Try Again!", type = Enums.EnumErrors.NETWORK }, null);
                    }
                    else
                    {
                        handler(null, events);
                    }
                }
            }
        }
    }
}
