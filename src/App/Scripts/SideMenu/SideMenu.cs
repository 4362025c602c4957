/*
 * Side menu that shows the build version and can show the update toast on demand.
 */
using UnityEngine;
using TMPro;
using App.Enums;
using App.Scripts.Base;
using App.VO;
using UnityEngine.SceneManagement;
using App.Managers;

namespace App.Scripts.SideMenu
{
    public class SideMenu : BaseScript
    {
        public TextMeshProUGUI inputVersion;

        void Awake()
        {
            // Shows the version as "Build" and the version number on the next line.
            inputVersion.text = "Build\n" + Application.version;
        }

        public void ClickShowToast()
        {
            ToastManager.ShowOKCancel("New Update is available.", delegate (bool yes) {
                if (!yes)
                {
                    return;
                }

                // Opens the download link from the application info that DataManager.appInfo got
                // at login.
                Application.OpenURL(DataManager.appInfo.DownloadLink);
            });
        }
    }
}
