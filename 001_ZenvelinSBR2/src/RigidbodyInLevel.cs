/*
 * Records the starting rigidbody and transform rewinder states of an object in Awake and writes
 * them back in Reset, with the recorded active flag taken from StartsActive instead of the
 * object's state at load.
 */
using UnityEngine;
using Zenvelin.Rewind;

namespace Zenvelin.SBR2
{
    [RequireComponent(typeof(RewinderForRigidBody2D))]
    [RequireComponent(typeof(RewinderForTransform))]
    [ExecuteInEditMode]
    public class RigidbodyInLevel : MonoBehaviour
    {
        protected RewinderForRigidBody2D rewinderForRigidbody2D;
        protected RewinderForTransform rewinderForTransform;

        [Tooltip("Whether or not to record it as active in the very first record in the RewinderForTransform.")]
        public bool StartsActive = true;

        protected object rigidbodyInitState;
        protected RewinderForTransform.RewinderTransformRecord transformInitState;

        /// <summary>
        /// Both rewinders are looked up in children and must exist; the RequireComponent attributes
        /// add them to this object.
        /// </summary>
        public virtual void Awake()
        {
            rewinderForRigidbody2D = GetComponentInChildren<RewinderForRigidBody2D>();
            rewinderForRigidbody2D.Init();
            rigidbodyInitState = rewinderForRigidbody2D.GetState();

            rewinderForTransform = GetComponentInChildren<RewinderForTransform>();
            rewinderForTransform.Init();
            transformInitState = (RewinderForTransform.RewinderTransformRecord)rewinderForTransform.GetState();
            // Overrides only the stored record, not the object, so an object that is inactive at
            // load can still be reset to active.
            transformInitState.IsActive = StartsActive;
        }

        /// <summary>
        /// Reset is also a Unity editor message, and with ExecuteInEditMode it can run before Awake
        /// has filled the fields; the null check then skips it.
        /// </summary>
        public virtual void Reset()
        {
            if (rewinderForRigidbody2D != null)
            {
                rewinderForRigidbody2D.SetState(rigidbodyInitState);
                rewinderForTransform.SetState(transformInitState);
            }
        }
    }
}
