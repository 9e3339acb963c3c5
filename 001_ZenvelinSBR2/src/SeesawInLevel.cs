/*
 * Holds a HingeJoint2D reference and turns this object's MeshRenderer back on when Reset is
 * called.
 */
using UnityEngine;

namespace Zenvelin.SBR2
{
    public class SeesawInLevel : MonoBehaviour
    {
        public HingeJoint2D HingeJoint;

        /// <summary>
        /// Reset is also a Unity editor message; GetComponent returns no renderer when none exists,
        /// and the next line then throws.
        /// </summary>
        public void Reset()
        {
            var meshRenderer = GetComponent<MeshRenderer>();
            meshRenderer.enabled = true;
        }
    }
}
