/*
 * Wraps the photo endpoints of one event set: listing photos, uploading a new one and replacing an
 * existing one, plus helpers that pick image files from local paths. The three network coroutines
 * share one shape. Each attaches the stored token, sends, reports transport or HTTP errors, then
 * parses the data field of the JSON body. A parse failure counts as an expired token: the
 * coroutine waits on AuthService.RequestRefresh, checks and clears the shared refresh error flag,
 * and calls itself once more with refreshed set to true. Each path calls the handler once.
 */
using App.Enums;
using App.Managers;
using App.VO;
using MEC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace App.Services
{
    public static class ImageService
    {
        #region HELPER
        /// <summary>
        /// DataManager.auth is read at send time, so a retry after a refresh sends the new access
        /// token.
        /// </summary>
        static UnityWebRequestAsyncOperation SetAuthHeaderAndRequest(UnityWebRequest www)
        {
            www.SetRequestHeader("Authorization", DataManager.auth.TokenType + " " + DataManager.auth.AccessToken);
            return www.SendWebRequest();
        }

        /// <summary>
        /// Returns true for transport failures and HTTP error statuses alike and logs the error
        /// text; the caller decides what to report.
        /// </summary>
        static bool NetWorkErrorIfAny(UnityWebRequest www)
        {
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads and resets the flag that RequestRefresh sets, so one failed refresh is reported
        /// once and later refreshes start clean.
        /// </summary>
        static bool RefreshTokenErrorIfAny()
        {
            if (DataManager.refreshTokenNetWorkError)
            {
                DataManager.refreshTokenNetWorkError = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each call builds a new object, so one handler's copy is not shared with another.
        /// </summary>
        static VOError GetNetWorkError()
        {
            return new VOError() { msg = "Network Error. Try Again!", type = EnumErrors.NETWORK };
        }
        #endregion

        #region CORE
        /// <summary>
        /// Handler gets an error or the images. A body that does not parse as an object with a data
        /// array is taken as an expired token, once.
        /// </summary>
        public static IEnumerator<float> GetImages(string eventId, string setId, Action<VOError, VOImage[]> handler, bool refreshed = false)
        {
            bool tokenExpired = false;
            VOImage[] images = null;
            // Both ids go into the path as given, so event e1 and set s2 give
            // .../events/e1/sets/s2/photos.
            const string URL_FORMAT = EventService.URL_EVENTS + "/{0}" + "/sets" + "/{1}" + "/photos";
            string url = string.Format(URL_FORMAT, eventId, setId);

            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return Timing.WaitUntilDone(SetAuthHeaderAndRequest(www));

                if (NetWorkErrorIfAny(www))
                {
                    handler(GetNetWorkError(), null);
                    yield break;
                }
                else
                {
                    Debug.Log(www.downloadHandler.text);

                    try
                    {
                        JObject json = JsonConvert.DeserializeObject<JObject>(www.downloadHandler.text);
                        // A body that is not a JSON object, is empty, or has no data key throws
                        // here and lands in the catch.
                        images = json["data"].ToObject<VOImage[]>();
                    }
                    catch
                    {
                        tokenExpired = true;
                    }
                }

                // refreshed limits this to one refresh and one retry; a second parse failure ends
                // in the network error branch.
                if (tokenExpired && !refreshed)
                {
                    yield return Timing.WaitUntilDone(AuthService.RequestRefresh());

                    if (RefreshTokenErrorIfAny())
                    {
                        handler(GetNetWorkError(), null);
                        yield break;
                    }
                    else
                    {
                        // The retry calls the same handler, so this outer call reports nothing
                        // afterwards, and its request is disposed only after the retry ends.
                        yield return Timing.WaitUntilDone(GetImages(eventId, setId, handler, true));
                    }
                }
                else if (tokenExpired)
                {
                    // The body did not parse with refreshed tokens either.
                    handler(GetNetWorkError(), null);
                }
                else
                {
                    handler(null, images);
                }
            }
        }

        public static IEnumerator<float> UploadPhoto(string eventId, string setId, FileInfo file, Action<VOError, VOImage> handler, bool refreshed = false)
        {
            bool tokenExpired = false;
            VOImage uploaded = null;
            const string URL_FORMAT = EventService.URL_EVENTS + "/{0}" + "/sets" + "/{1}" + "/photos";
            string url = string.Format(URL_FORMAT, eventId, setId);
            // The whole file is read into memory on the coroutine's first step, before any
            // request. A missing file throws there and the handler is never called, and a retry
            // reads the file again.
            byte[] bytes = File.ReadAllBytes(file.FullName);
            WWWForm form = new WWWForm();
            // The file is sent as a multipart form field named photo, with the local file name.
            form.AddBinaryData("photo", bytes, file.Name);

            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                yield return Timing.WaitUntilDone(SetAuthHeaderAndRequest(www));

                if (NetWorkErrorIfAny(www))
                {
                    handler(GetNetWorkError(), null);
                    yield break;
                }
                else
                {
                    Debug.Log(www.downloadHandler.text);

                    try
                    {
                        JObject json = JsonConvert.DeserializeObject<JObject>(www.downloadHandler.text);
                        // Here data must be a single image object, not the array that GetImages
                        // reads.
                        uploaded = json["data"].ToObject<VOImage>();
                    }
                    catch
                    {
                        //expired token
                        tokenExpired = true;
                    }
                }

                if (tokenExpired && !refreshed)
                {
                    yield return Timing.WaitUntilDone(AuthService.RequestRefresh());

                    if (RefreshTokenErrorIfAny())
                    {
                        handler(GetNetWorkError(), null);
                        yield break;
                    }
                    else
                    {
                        yield return Timing.WaitUntilDone(UploadPhoto(eventId, setId, file, handler, true));
                    }
                }
                else if (tokenExpired)
                {
                    // The body did not parse with refreshed tokens either.
                    handler(GetNetWorkError(), null);
                }
                else
                {
                    handler(null, uploaded);
                }
            }
        }

        public static IEnumerator<float> ReplacePhoto(string eventId, string setId, string photoId, FileInfo file, Action<VOError, VOImage, string> handler, bool refreshed = false)
        {
            bool tokenExpired = false;
            VOImage uploaded = null;
            // This is the listing path with the photo id added, so .../sets/s2/photos/p3.
            const string URL_FORMAT = EventService.URL_EVENTS + "/{0}" + "/sets" + "/{1}" + "/photos" + "/{2}";
            string url = string.Format(URL_FORMAT, eventId, setId, photoId);
            byte[] bytes = File.ReadAllBytes(file.FullName);
            WWWForm form = new WWWForm();
            form.AddBinaryData("photo", bytes, file.Name);
            // UnityWebRequest.Post sends a POST; the PATCH verb travels only in this _method form
            // field, for the server to act on.
            form.AddField("_method", "PATCH");

            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                yield return Timing.WaitUntilDone(SetAuthHeaderAndRequest(www));

                if (NetWorkErrorIfAny(www))
                {
                    handler(GetNetWorkError(), null, null);
                    yield break;
                }
                else
                {
                    Debug.Log(www.downloadHandler.text);

                    try
                    {
                        JObject json = JsonConvert.DeserializeObject<JObject>(www.downloadHandler.text);
                        uploaded = json["data"].ToObject<VOImage>();
                    }
                    catch
                    {
                        //expired token
                        tokenExpired = true;
                    }
                }

                if (tokenExpired && !refreshed)
                {
                    yield return Timing.WaitUntilDone(AuthService.RequestRefresh());

                    if (RefreshTokenErrorIfAny())
                    {
                        handler(GetNetWorkError(), null, null);
                        yield break;
                    }
                    else
                    {
                        yield return Timing.WaitUntilDone(ReplacePhoto(eventId, setId, photoId, file, handler, true));
                    }
                }
                else if (tokenExpired)
                {
                    // The body did not parse with refreshed tokens either.
                    handler(GetNetWorkError(), null, null);
                }
                else
                {
                    // photoId is passed back only on success; error paths pass null in its place.
                    handler(null, uploaded, photoId);
                }
            }
        }
        #endregion

        #region FILES
        /// <summary>
        /// Keeps the input order and drops paths that GetImageFile rejects, so the list can be
        /// shorter than paths or empty.
        /// </summary>
        public static List<FileInfo> GetImageFiles(string[] paths)
        {
            var list = new List<FileInfo>();

            for (int i = 0; i < paths.Length; i++)
            {
                var file = GetImageFile(paths[i]);
                if (file != null) list.Add(file);
            }

            return list;
        }

        public static FileInfo GetImageFile(string path)
        {
            // Matching is by extension only and ignores case: a.JPG is accepted, while b.jpeg or
            // c.webp give null. The file does not have to exist.
            if (path.ToLower().EndsWith(".png")
                || path.ToLower().EndsWith(".jpg")
                || path.ToLower().EndsWith(".gif"))
                return new FileInfo(path);

            return null;
        }
        #endregion
    }
}
