/*
 * Runs a timed collection challenge over every ResourceInLevel in this scene. Init spreads the
 * total amount over the pickups in shuffled order and subscribes to their collection events.
 * onCollected counts progress and plays a sound whose pitch rises on quick streaks. UpdateRaceTime
 * counts the time down. Finished ends both counting paths. Checkpoint values are saved and
 * restored through OnCheckpointReached and ResetEverything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MinoLor;

namespace Zenvelin.SBR2
{
    public class ResourcesInLevel : MonoBehaviour
    {
        public enum FinishReason
        {
            TimeIsUp,
            CollectedAll
        }

        protected List<ResourceInLevel> resources;
        /// <summary>
        /// Searched once on first access and cached, so pickups added to the scene later are not
        /// included.
        /// </summary>
        public List<ResourceInLevel> Resources
        {
            get
            {
                if (resources == null)
                {
                    resources = Utils.FindObjectsInScenes<ResourceInLevel>(true, gameObject.scene);
                }
                return resources;
            }
        }

        [System.NonSerialized]
        public int ResourceAmount;
        [System.NonSerialized]
        public int ResourcesCollected;
        [System.NonSerialized]
        public Resource Resource;

        [System.NonSerialized]
        public float TimeInSec;
        [System.NonSerialized]
        public float TimeLeft;
        [System.NonSerialized]
        public bool Finished;
        [System.NonSerialized]
        public FinishReason Reason;

        /// <summary>
        /// Values captured at the last checkpoint; a full reset sets them to the starting values as
        /// well.
        /// </summary>
        protected bool checkpointFinished;
        protected float checkpointTimeLeft;
        protected int checkpointResourcesCollected;

        /// <summary>
        /// Used for the rising pickup sound: the time of the last collection and the pitch it used.
        /// </summary>
        protected float lastResourceCollectionTime;
        protected float lastResourceCollectionPitch;

        public void Init(Resource resource, int resourceAmount, float timeInSec)
        {
            this.Resource = resource;
            this.ResourceAmount = resourceAmount;

            this.TimeInSec = timeInSec;
            Finished = false;
            TimeLeft = TimeInSec;
            ResourcesCollected = 0;

            checkpointFinished = false;
            checkpointTimeLeft = TimeInSec;
            checkpointResourcesCollected = 0;

            lastResourceCollectionTime = 0f;
            lastResourceCollectionPitch = 0f;

            if (Resources.Count > 0)
            { 
                // Shuffles a copy, so the cached Resources order stays stable while the amounts
                // land on random pickups.
                List<ResourceInLevel> tmpResources = new List<ResourceInLevel>(Resources);
                tmpResources.Shuffle();

                int remainingResourceAmout = resourceAmount;
                // More units than pickups: each pickup gets roughly the average, alternating
                // ceiling and floor.
                if (resourceAmount > tmpResources.Count)
                {
                    // Spread evenly.
                    float averageResourceAmountOnResource = remainingResourceAmout / (float)tmpResources.Count;
                    // Example: 11 over 4 gives 3, 2, 3, 2 with 1 unit left over, which goes to the
                    // first shuffled pickup (now 4). 10 over 4 gives 3, 2, 3, 2 with nothing left
                    // over.
                    for (int i = 0; i < tmpResources.Count; i++)
                    {
                        // The Min keeps one for each later pickup, so none is left with zero.
                        int resourceAmountOnResource = Mathf.Min(remainingResourceAmout - (tmpResources.Count - 1 - i), (i % 2 == 0 ? Mathf.CeilToInt(averageResourceAmountOnResource) : Mathf.FloorToInt(averageResourceAmountOnResource)));
                        remainingResourceAmout -= resourceAmountOnResource;
                        tmpResources[i].Init(this.Resource, resourceAmountOnResource);
                        // Removing before adding keeps repeated Init calls from subscribing the
                        // handler twice.
                        tmpResources[i].OnCollected -= onCollected;
                        tmpResources[i].OnCollected += onCollected;
                    }
                    if (remainingResourceAmout > 0)
                    {
                        // Added to the field directly rather than through Init, so Collected and
                        // the subscription stay as set above.
                        tmpResources[0].ResourceAmount += remainingResourceAmout;
                    }
                }
                else
                {
                    // Put one on each item.
                    int resourceAmountOnResource = 1;
                    // At most one unit per pickup. Example: 3 over 5 gives 1, 1, 1, and the last
                    // two get 0.
                    for (int i = 0; i < tmpResources.Count; i++)
                    {
                        if (remainingResourceAmout > 0)
                        {
                            remainingResourceAmout -= resourceAmountOnResource;
                            tmpResources[i].Init(this.Resource, resourceAmountOnResource);
                            tmpResources[i].OnCollected -= onCollected;
                            tmpResources[i].OnCollected += onCollected;
                        }
                        else
                        {
                            // Empty pickups are unsubscribed and moved to local y -400, far from
                            // their placed position.
                            tmpResources[i].Init(this.Resource, 0);
                            tmpResources[i].OnCollected -= onCollected;
                            tmpResources[i].transform.SetLocalPositionY(-400f);
                        }
                    }
                }
            }
        }

        private void onCollected(Resource resource, int resourceAmount)
        {
            // After the finish, or with nothing to collect, collections change neither the count
            // nor the sound.
            if (Finished || ResourceAmount == 0)
            {
                return;
            }

            // Clamped so that a pickup worth more than what is still missing cannot push the count
            // past the target.
            ResourcesCollected = Mathf.Min(ResourceAmount, ResourcesCollected + resourceAmount);
            if (ResourcesCollected >= ResourceAmount)
            {
                Finished = true;
                Reason = FinishReason.CollectedAll;
            }

            // Collections less than one real second apart raise the pitch by 0.05, up to 1.5; a
            // longer gap resets it to 1. About eleven quick pickups in a row reach the cap.
            float lastCollectionDuration = Time.realtimeSinceStartup - lastResourceCollectionTime;
            lastResourceCollectionTime = Time.realtimeSinceStartup;
            lastResourceCollectionPitch = lastCollectionDuration < 1f ? Mathf.Min(1.5f, lastResourceCollectionPitch + 0.05f) : 1f;

            if (resource == Resource.Coin)
            {
                Main.Instance.SoundPlayer.Play(Config.AudioEffectCollectCoin, 1f, 0f, lastResourceCollectionPitch);
            }
            if (resource == Resource.Shard)
            {
                Main.Instance.SoundPlayer.Play(Config.AudioEffectCollectShard, 1f, 0f, lastResourceCollectionPitch);
            }
        }

        /// <summary>
        /// Stores progress so that ResetEverything(true) can return to it.
        /// </summary>
        public void OnCheckpointReached()
        {
            checkpointFinished = Finished;
            checkpointTimeLeft = TimeLeft;
            checkpointResourcesCollected = ResourcesCollected;
        }

        /// <summary>
        /// A full reset also overwrites the checkpoint copies, so a later checkpoint reset cannot
        /// bring back progress from before it.
        /// </summary>
        public void ResetEverything(bool fromCheckpoint)
        {
            if (fromCheckpoint)
            {
                Finished = checkpointFinished;
                TimeLeft = checkpointTimeLeft;
                ResourcesCollected = checkpointResourcesCollected;
            }
            else
            {
                Finished = false;
                TimeLeft = TimeInSec;
                ResourcesCollected = 0;

                checkpointFinished = this.Finished;
                checkpointTimeLeft = this.TimeLeft;
                checkpointResourcesCollected = this.ResourcesCollected;
            }
        }

        /// <summary>
        /// Takes the elapsed race time from the caller rather than counting time itself.
        /// </summary>
        public void UpdateRaceTime(float raceTime)
        {
            // A challenge with ResourceAmount 0 never times out, and one that is already finished
            // keeps its time and reason.
            if (Finished || ResourceAmount == 0)
            {
                return;
            }

            // Example: TimeInSec 60 and raceTime 45 give 15; any raceTime past 60 gives 0 and ends
            // the challenge with TimeIsUp.
            TimeLeft = Mathf.Clamp(TimeInSec - raceTime, 0f, float.PositiveInfinity);
            if(TimeLeft <= 0f)
            {
                Finished = true;
                Reason = FinishReason.TimeIsUp;
                Debug.Log($"Time is out!");
            }
        }
    }
}
