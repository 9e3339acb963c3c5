using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// A checkbox whose check mark shows when it is checked.
    /// </summary>
    public class UiCheckbox : MonoBehaviour
    {
        public GameObject CheckMark;

        protected bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                CheckMark.SetActive(value);
            }
        }
    }
}
