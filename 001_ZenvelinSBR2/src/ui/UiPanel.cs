using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// A menu panel that is shown and takes input together; its controls act only while its input
    /// is on.
    /// </summary>
    public class UiPanel : MonoBehaviour
    {
        public bool InputEnabled { get; protected set; }

        public void SetActiveAndInput(bool active)
        {
            gameObject.SetActive(active);
            InputEnabled = active;
        }
    }
}
