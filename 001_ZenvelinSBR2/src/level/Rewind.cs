using System.Collections.Generic;
using UnityEngine;

namespace Zenvelin.Rewind
{
    /// <summary>
    /// A script whose state the rewind system records and restores.
    /// </summary>
    public interface IRewindable
    {
        object RewindGetState();
        void RewindSetState(object state);
    }

    /// <summary>
    /// Records and restores the state of its object. This base covers the IRewindable scripts on
    /// the object; the subclasses cover engine components.
    /// </summary>
    public class Rewinder : MonoBehaviour
    {
        protected IRewindable[] rewindables;

        /// <summary>
        /// Looks up what is recorded; called before the first GetState.
        /// </summary>
        public virtual void Init()
        {
            rewindables = GetComponents<IRewindable>();
        }

        public virtual object GetState()
        {
            var states = new List<object>();
            foreach (var rewindable in rewindables)
            {
                states.Add(rewindable.RewindGetState());
            }
            return states;
        }

        public virtual void SetState(object state)
        {
            var states = (List<object>)state;
            for (int i = 0; i < rewindables.Length; i++)
            {
                rewindables[i].RewindSetState(states[i]);
            }
        }
    }

    /// <summary>
    /// Records the local pose and the active flag of its object.
    /// </summary>
    public class RewinderForTransform : Rewinder
    {
        public class RewinderTransformRecord
        {
            public bool IsActive;
            public Vector3 LocalPosition;
            public Quaternion LocalRotation;
            public Vector3 LocalScale;
        }

        public override object GetState()
        {
            return new RewinderTransformRecord
            {
                IsActive = gameObject.activeSelf,
                LocalPosition = transform.localPosition,
                LocalRotation = transform.localRotation,
                LocalScale = transform.localScale
            };
        }

        public override void SetState(object state)
        {
            var record = (RewinderTransformRecord)state;
            transform.localPosition = record.LocalPosition;
            transform.localRotation = record.LocalRotation;
            transform.localScale = record.LocalScale;
            gameObject.SetActive(record.IsActive);
        }
    }

    /// <summary>
    /// Records the pose and motion of the object's Rigidbody2D.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class RewinderForRigidBody2D : Rewinder
    {
        public class RewinderRigidBody2DRecord
        {
            public Vector2 Position;
            public float Rotation;
            public Vector2 Velocity;
            public float AngularVelocity;
        }

        protected Rigidbody2D body;

        public override void Init()
        {
            body = GetComponent<Rigidbody2D>();
        }

        public override object GetState()
        {
            return new RewinderRigidBody2DRecord
            {
                Position = body.position,
                Rotation = body.rotation,
                Velocity = body.velocity,
                AngularVelocity = body.angularVelocity
            };
        }

        public override void SetState(object state)
        {
            var record = (RewinderRigidBody2DRecord)state;
            body.position = record.Position;
            body.rotation = record.Rotation;
            body.velocity = record.Velocity;
            body.angularVelocity = record.AngularVelocity;
        }
    }
}
