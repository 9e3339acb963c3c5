using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The 3D scenery behind the inventory (scene "InventoryScenery"); its content runs only while
    /// Play is on.
    /// </summary>
    public class InventoryScenery : MonoBehaviour
    {
        protected bool play = true;

        public bool Play
        {
            get { return play; }
            set
            {
                play = value;
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(value);
                }
            }
        }
    }
}
