// Stand-in for Unity's TextMeshPro package: a text, and an input field that takes the focus.
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }

    public class TMP_InputField : Selectable
    {
        static TMP_InputField focused;

        public string text = "";
        public UnityEvent<string> onSubmit = new UnityEvent<string>();

        /// <summary>
        /// One field at a time has the focus.
        /// </summary>
        public bool isFocused
        {
            get { return focused == this; }
        }

        public void Select()
        {
            focused = this;
        }

        public void ActivateInputField()
        {
            focused = this;
        }
    }
}
