/*
 * Marks an object as a preferred rocket target and reports through DoPrefer whether that
 * preference applies, optionally only while its rigidbody stays near where it was at Awake.
 */
using UnityEngine;

namespace Zenvelin.SBR2
{
    public class PreferredRocketTargetInLevel : MonoBehaviour
    {
        /// <summary>
        /// If true then only prefer the target if it has not
        /// moved (controlled by level design).
        /// </summary>
        public bool PreferOnlyIfNotMoved = true;

        protected Collider2D collider;
        protected Rigidbody2D rigidbody;
        protected Vector2 startPosition;

        /// <summary>
        /// Reads the rigidbody field, which Awake fills through the property. Example: moved 0.6
        /// units from the start, it is still preferred; moved 1.2, it is not, unless
        /// PreferOnlyIfNotMoved is false.
        /// </summary>
        public bool DoPrefer => (PreferOnlyIfNotMoved == false) || (Vector3.Distance(startPosition, rigidbody.position) < 1f);

        /// <summary>
        /// Looked up lazily on first read and cached afterward.
        /// </summary>
        public Collider2D Collider 
        { 
            get
            {
                if(collider == null)
                {
                    collider = GetComponent<Collider2D>();
                }
                return collider;
            }
        }

        public Rigidbody2D Rigidbody
        {
            get
            {
                if (rigidbody == null)
                {
                    rigidbody = GetComponent<Rigidbody2D>();
                }
                return rigidbody;
            }
        }

        public void Awake()
        {
            startPosition = Rigidbody.position;
        }
    }
}
