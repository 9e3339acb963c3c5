/*
 * Implements a level pickup that can be pulled toward a transform, hides itself when its trigger
 * fires, and can be restored by reset or rewind. Awake stores the state of every child Rewinder,
 * including inactive ones, as the initial snapshot. OnCheckpointReached stores a second snapshot.
 * ResetEverything writes one of these snapshots back by position in the child order and then
 * applies ActivateOnReset. Magnetize starts a one-second interpolation that Update advances each
 * frame unless paused. The rewind record holds the active flag and all magnet fields, so a rewind
 * can resume a pull partway through.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenvelin.Rewind;


namespace Zenvelin.SBR2
{
    public class PickupInLevel : MonoBehaviour, IRewindable, ITriggerInLevelReceiver
    {
        /// <summary>
        /// Rewind snapshot of this pickup's active flag and magnet progress; ToString prints only
        /// IsActive.
        /// </summary>
        public class RewindablePickupInLevelRecord
        {
            public bool IsActive;
            public Transform magnetCenter;
            public Vector3 magnetPickupStartPos;
            public bool magnetized;
            public float magnetTime;

            public RewindablePickupInLevelRecord(bool isActive, Transform magnetCenter, Vector3 magnetPickupStartPos, bool magnetized, float magnetTime)
            {
                IsActive = isActive;
                this.magnetCenter = magnetCenter;
                this.magnetPickupStartPos = magnetPickupStartPos;
                this.magnetized = magnetized;
                this.magnetTime = magnetTime;
            }

            public override string ToString()
            {
                return " * RewindablePickupInLevelRecord\n"
                    + "    - IsActive: " + IsActive + "\n"
                    ;
            }
        }

        [Tooltip("Whenever Reset() is called should the active state will be reset?\n" +
        " RetainCurrentState = retain state before Reset() was called even rewindable,\n" +
        " DoNothing = do nothing (maybe IRewindable handles it),\n" +
        "  No = set inactive,\n" +
        "  Yes = set active")]
        public ActivateOnResetBehaviour ActivateOnReset;
        /// <summary>
        /// Holds activeSelf as it was when ResetEverything started, before the rewinders could
        /// change it; only the RetainCurrentState case reads it.
        /// </summary>
        protected bool tmpActivateOnResetPreResetValue;

        protected Transform magnetCenter;
        protected Vector3 magnetPickupStartPos;
        protected bool magnetized;
        /// <summary>
        /// Pull duration in seconds; magnetTime / magnetTimeToCenter is the interpolation fraction.
        /// </summary>
        protected float magnetTimeToCenter = 1f;
        protected float magnetTime;

        public bool IsMagnetized { get => magnetized; }

        protected bool paused = false;

        protected List<object> checkPointState;
        protected List<object> initialState;

        /// <summary>
        /// Order matters: the index of each stored state must later match the same Rewinder in
        /// GetComponentsInChildren, so the child hierarchy must not be reordered between capture
        /// and reset.
        /// </summary>
        public void Awake()
        {
            initialState = new List<object>();
            foreach (var rewinder in GetComponentsInChildren<Rewinder>(true))
            {
                rewinder.Init();
                initialState.Add(rewinder.GetState());
            }
        }

        public virtual void Update()
        {
            // The check is magnetTime <= 1 before adding deltaTime, so the last step can
            // overshoot; the Min in the next line clamps the fraction to 1 and the pickup lands
            // exactly on the center.
            if (magnetized && (paused == false) && (magnetTime <= magnetTimeToCenter))
            {
                magnetTime += Time.deltaTime;
                // The start point stays fixed while the end point is read each frame, so a moving
                // center is followed: at magnetTime 0.25 the pickup sits a quarter of the way to
                // where the center is now.
                transform.position = Vector3.Lerp(magnetPickupStartPos, magnetCenter.position, Mathf.Min(magnetTime / magnetTimeToCenter, 1f));
            }
        }

        /// <summary>
        /// Firing the trigger collects the pickup: it stops following the magnet and is
        /// deactivated, which also stops Update.
        /// </summary>
        public virtual void TriggerExecuted(TriggerInLevel triggerInLevel)
        {
            magnetCenter = null;
            magnetized = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// If paused then magnetization is suppressed.
        /// </summary>
        public void SetPaused(bool paused)
        {
            this.paused = paused;
        }

        public void OnCheckpointReached()
        {
            checkPointState = new List<object>();
            foreach (var rewinder in GetComponentsInChildren<Rewinder>(true))
            {
                rewinder.Init();
                checkPointState.Add(rewinder.GetState());
            }
        }

        /// <summary>
        /// Captured before the rewinders run, because restoring their state may change this
        /// object's active flag.
        /// </summary>
        public virtual void ResetEverything(bool fromCheckpoint)
        {
            tmpActivateOnResetPreResetValue = gameObject.activeSelf;

            // If no checkpoint was reached yet, checkPointState is null, the rewinder step is
            // skipped, and only the ActivateOnReset rule applies.
            var stateObjs = fromCheckpoint ? checkPointState : initialState;
            if (stateObjs != null)
            {
                var rewinders = GetComponentsInChildren<Rewinder>(true);
                int i = 0;
                foreach (var rewinder in rewinders)
                {
                    // Indexes by position, so the count and order of child Rewinders must equal
                    // those at capture time; an extra rewinder would read past the list.
                    rewinder.SetState(stateObjs[i]);
                    i++;
                }
            }
            // Example: with ForceDisable the object ends inactive even when the restored rewinder
            // state had it active.
            switch (ActivateOnReset)
            {
                case ActivateOnResetBehaviour.DoNothing:
                    break;
                case ActivateOnResetBehaviour.RetainCurrentState:
                    gameObject.SetActive(tmpActivateOnResetPreResetValue);
                    break;
                case ActivateOnResetBehaviour.ForceEnable:
                    gameObject.SetActive(true);
                    break;
                case ActivateOnResetBehaviour.ForceDisable:
                    gameObject.SetActive(false);
                    break;
            }
        }

        public void Magnetize(Transform magnetCenter)
        {
            // A second call while already pulled is ignored, so the start position and timer are
            // not restarted by overlapping magnets.
            if (!magnetized)
            {
                // Stops any scripted movement first, so it does not fight the interpolation in
                // Update.
                disableMovement();
                this.magnetCenter = magnetCenter;
                magnetTime = 0f;
                magnetPickupStartPos = transform.position;
                magnetized = true;
            }
        }

        protected void disableMovement()
        {
            // Looked up by this fixed child path; if there is no such child, the step is skipped.
            Transform movementTrigger = transform.Find("MovementInLevel/MovementTriggerInLevel");
            if (movementTrigger != null)
            {
                movementTrigger.gameObject.SetActive(false);
            }

            // If we are movign then stop
            MovementOnPathInLevel movementOnPathInLevel = GetComponentInChildren<MovementOnPathInLevel>();
            // Only the first MovementOnPathInLevel found in the children is switched off.
            if (movementOnPathInLevel != null)
            {
                movementOnPathInLevel.gameObject.SetActive(false);
            }
        }

        public void RewindSetState(object state)
        {
            // Expects a record made by RewindGetState; any other object becomes null here.
            RewindablePickupInLevelRecord rewindState = state as RewindablePickupInLevelRecord;

            this.gameObject.SetActive(rewindState.IsActive);
            magnetCenter = rewindState.magnetCenter;
            magnetPickupStartPos = rewindState.magnetPickupStartPos;
            // Movement is disabled only on a change from not pulled to pulled, matching what
            // Magnetize would have done; rewinding to an unpulled state does not re-enable it.
            if (!magnetized && rewindState.magnetized)
            {
                disableMovement();
            }
            magnetized = rewindState.magnetized;
            magnetTime = rewindState.magnetTime;
        }

        public object RewindGetState()
        {
            // Stores magnetCenter by reference, so a restored pull moves toward that transform's
            // position at the time of restore.
            return new RewindablePickupInLevelRecord(gameObject.activeSelf, magnetCenter, magnetPickupStartPos, magnetized, magnetTime);
        }
    }
}
