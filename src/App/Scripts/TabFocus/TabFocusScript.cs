/*
 * Moves focus among the listed input fields when Tab is pressed, in array order and wrapping
 * around.
 */
using TMPro;
using UnityEngine;

namespace App.Scripts.TabFocus
{
    public class TabFocusScript : MonoBehaviour
    {
        public TMP_InputField[] inputs;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                for(int cnt = 0; cnt < inputs.Length; cnt++)
                {
                    if (inputs[cnt].isFocused)
                    {
                        // With three inputs, focus on index 2 wraps to index 0, and focus on index
                        // 0 moves to index 1.
                        if ((cnt + 1) == inputs.Length)
                        {
                            cnt = 0;
                        }
                        else
                        {
                            cnt = cnt + 1;
                        }

                        inputs[cnt].ActivateInputField();
                        // Stops after one move, because cnt was reassigned. If no input is
                        // focused, Tab does nothing.
                        break;
                    }
                }
            }
        }
    }
}
