/*
 * Carries the version and download link that BackendService gets from DataManager.ParseXML.
 */
using System;

namespace App.VO
{
    public class VOAppInfo
    {
        public Version Version;
        public string DownloadLink;
    }
}
