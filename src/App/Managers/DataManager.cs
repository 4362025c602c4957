/*
 * Holds the app's shared session state in static fields and persists login details and a toast
 * value through PlayerPrefs. SaveLoginInfo needs signedInUser set first. Logout clears the stored
 * login and the current session objects and marks event data as changed. ParseXML reads an
 * app/version and app/url document into a VOAppInfo.
 */
using System.Xml;
using System;
using App.Enums;
using App.VO;
using UnityEngine;

namespace App.Managers
{
    public static class DataManager
    {
        public static VOAuth auth;
        public static VOUser signedInUser;
        public static VOEvent curEvent;
        public static VOSet curSet;
        public static VOEvent[] events;
        public static VOSet[] sets;
        public static bool dataChangedSet = false;
        /// <summary>
        /// Starts true so event data counts as changed before anything loads; Logout sets it back
        /// to true.
        /// </summary>
        public static bool dataChangedEvent = true;
        public static bool refreshTokenNetWorkError = false;
        public static VOAppInfo appInfo;
        /// <summary>
        /// Built from Application.version on first use of the class; a version string that Version
        /// cannot parse makes the type initializer throw.
        /// </summary>
        public static Version curVersion = new Version(Application.version);

        public static void SaveLoginInfo()
        {
            PlayerPrefs.SetString(EnumFields.USERNAME, signedInUser.username);
            PlayerPrefs.SetString(EnumFields.PASSWORD, signedInUser.password);
            PlayerPrefs.SetInt(EnumFields.REMEMBER_ME, 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Unlike SaveLoginInfo, this does not call PlayerPrefs.Save, so the deletions reach disk
        /// at Unity's next prefs write.
        /// </summary>
        public static void ClearLoginInfo()
        {
            PlayerPrefs.DeleteKey(EnumFields.USERNAME);
            PlayerPrefs.DeleteKey(EnumFields.PASSWORD);
            PlayerPrefs.DeleteKey(EnumFields.REMEMBER_ME);
        }

        public static void Logout()
        {
            ClearLoginInfo();
            DataManager.auth = null;
            DataManager.signedInUser = null;
            DataManager.curEvent = null;
            DataManager.curSet = null;
            DataManager.dataChangedEvent = true;
        }

        public static VOAppInfo ParseXML(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs or entities named in the XML are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xml);

            XmlNode versionNode = xmlDoc.SelectSingleNode("app/version");
            XmlNode urlNode = xmlDoc.SelectSingleNode("app/url");
            // A missing version node gives null here, and new Version(null) then throws; a missing
            // url node only leaves DownloadLink null. For example,
            // <app><version>1.2.0</version><url>x</url></app> yields Version 1.2.0 and
            // DownloadLink "x".
            string version = versionNode?.InnerText;
            string url = urlNode?.InnerText;

            return new VOAppInfo() {
                Version = new Version(version),
                DownloadLink = url
            };
        }

        public static void SaveToastValue(int value)
        {
            PlayerPrefs.SetInt(EnumFields.CUR_TOAST_VALUE, value);
            PlayerPrefs.Save();
        }
    }
}
