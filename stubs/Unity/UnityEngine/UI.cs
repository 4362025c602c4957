// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): nothing renders; the
// widgets hold their state and raise their events as Unity's do.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public bool verticesDirty;

        public void SetVerticesDirty()
        {
            verticesDirty = true;
        }
    }

    public class Image : Graphic
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : Selectable
    {
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();
        ToggleGroup toggleGroup;
        bool on;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                value?.toggles.Add(this);
            }
        }

        /// <summary>
        /// In a group, turning one on turns the others off first; the one that is on stays on.
        /// </summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                // A grouped toggle cannot be switched off through isOn, as if Unity's
                // ToggleGroup.allowSwitchOff were always false; this stub has no such setting.
                if (on == value || (toggleGroup != null && !value))
                {
                    return;
                }

                foreach (Toggle other in toggleGroup?.toggles.ToArray() ?? new Toggle[0])
                {
                    if (other != this && other.on)
                    {
                        other.Set(false);
                    }
                }
                Set(value);
            }
        }

        void Set(bool value)
        {
            on = value;
            onValueChanged.Invoke(value);
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field: unlike Unity's Slider.value, setting it neither clamps it to the slider's
        /// range nor raises an event.
        /// </summary>
        public float value;
        public float maxValue = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0)
        {
            calls?.Invoke(arg0);
        }
    }

    public class UnityEvent<T0, T1>
    {
        UnityAction<T0, T1> calls;

        public void AddListener(UnityAction<T0, T1> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            calls?.Invoke(arg0, arg1);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// As in Unity, the scene loads at the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
