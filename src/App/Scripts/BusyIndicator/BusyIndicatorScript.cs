/*
 * Shows or hides its own GameObject, children included, by activating or deactivating it.
 */
using UnityEngine;

namespace App.Scripts.BusyIndicator
{
    public class BusyIndicatorScript : MonoBehaviour
    {
        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }
    }
}
