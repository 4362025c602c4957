/*
 * Downloads the version XML and passes the result of DataManager.ParseXML to the handler. On a
 * transport or HTTP error the error is only logged and the handler is never called, so a caller
 * waiting on the callback hears nothing.
 */
using App.Managers;
using App.VO;
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace App.Services
{
    public static class BackendService
    {
        const string URL_VERSION = "https://github.com/sample-owner/versioninfo/raw/master/version.xml";

        public static IEnumerator<float> GetApplicationInfo(Action<VOAppInfo> handler)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(URL_VERSION))
            {
                yield return Timing.WaitUntilDone(www.SendWebRequest());

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    handler(DataManager.ParseXML(www.downloadHandler.text));
                }
            }
        }
    }
}
