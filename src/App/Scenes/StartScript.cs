/*
 * Creates the one persistent object that holds the busy indicator, alert and toast. BaseScript
 * reaches them through Instance. It keeps the object across scene loads, stores the update toast
 * interval and then loads the home scene.
 */
using UnityEngine;
using App.Enums;
using App.Scripts.BusyIndicator;
using App.Scripts.Alert;
using App.Scripts.Toast;
using UnityEngine.SceneManagement;

namespace App.Scenes
{
    public class StartScript : MonoBehaviour
    {
        private static StartScript instance;

        public static StartScript Instance
        {
            get { return instance; }
        }

        public BusyIndicatorScript busyIndicator;
        public AlertScript alert;
        public ToastManager ToastManager;

        void Awake()
        {
            // The first instance is kept and survives scene changes. A later one removes only its
            // own component, and instance keeps pointing at the first.
            if(instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(this);
            }

            // Written at every start. ScreenEvent shows the update toast when its counter is a
            // multiple of this value.
            PlayerPrefs.SetInt(EnumFields.MAX_TOAST_VALUE, 3);
            PlayerPrefs.Save();
            SceneManager.LoadScene(EnumScenes.HOME);
        }
    }
}
