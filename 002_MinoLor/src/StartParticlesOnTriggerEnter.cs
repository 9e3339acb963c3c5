/*
 * When a 2D trigger is entered by an object whose layer is in any of the configured masks, starts
 * every listed particle system that is not already playing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

namespace MinoLor
{
    [RequireComponent(typeof(Collider2D))]
    public class StartParticlesOnTriggerEnter : MonoBehaviour
    {
        public LayerMask[] triggeringLayers;
        public ParticleSystem[] particleSystems;

        private void OnTriggerEnter2D(Collider2D other)
        {
            bool isInLayerMask = false;
            foreach (var layerMask in triggeringLayers)
            {
                // Tests the entering object's layer bit in the mask. Layer 3 checks bit value 8.
                if ((layerMask.value & (1 << other.gameObject.layer)) != 0)
                {
                    isInLayerMask = true;
                    break;
                }
            }

            if (isInLayerMask)
            {
                foreach (var particleSystem in particleSystems)
                {
                    // Skipping systems that are already playing keeps repeated entries from
                    // restarting an effect that is still running.
                    if (!particleSystem.isPlaying)
                    {
                        particleSystem.Play();
                    }
                }
            }
        }
    }
}
