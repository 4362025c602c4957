/*
 * Keeps one persistent MonoBehaviour that shows a single screen at a time from an
 * inspector-assigned array indexed by EnumScreens values. The first instance becomes Instance,
 * survives scene loads and opens the login screen; later copies destroy themselves.
 */
using App.Enums;
using UnityEngine;

namespace App.Managers
{
    public class ScreenManager : MonoBehaviour
    {
        static ScreenManager instance;

        public static ScreenManager Instance {
            get {
                return instance;
            }
        }

        public GameObject[] screens;
        public int curScreenIndex = 0;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;

                DontDestroyOnLoad(gameObject);

                CloseAll();
                ShowScreen(EnumScreens.LOGIN);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void CloseAll()
        {
            foreach(GameObject obj in screens) {
                obj.SetActive(false);
            }
        }

        public void ShowScreen(EnumScreens screen)
        {
            CloseAll();
            curScreenIndex = (int)screen;
            // The screens array must be ordered like EnumScreens; an index past its end throws
            // IndexOutOfRangeException.
            screens[curScreenIndex].SetActive(true);
        }

        public void Return()
        {
            // Goes to the previous enum value, for example from SET (2) to EVENT (1); from LOGIN
            // (0) the index becomes -1 and the array access throws.
            ShowScreen((EnumScreens)(curScreenIndex - 1));
        }
    }
}
