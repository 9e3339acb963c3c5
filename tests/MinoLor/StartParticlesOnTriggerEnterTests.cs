/*
 * Checks that a trigger component starts its particle systems when a 2D collider on one of its
 * layers enters, and starts nothing for other layers. The constructor gives the trigger one
 * stopped and one playing system and runs one frame before each test sends OnTriggerEnter2D by
 * message.
 */
using MinoLor;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartParticlesOnTriggerEnterTests : EngineTest
    {
        StartParticlesOnTriggerEnter trigger;
        ParticleSystem stopped, playing;

        public StartParticlesOnTriggerEnterTests()
        {
            trigger = Make<StartParticlesOnTriggerEnter>();
            stopped = Make<ParticleSystem>("Stopped");
            playing = Make<ParticleSystem>("Playing");
            playing.Play();
            // Each mask has only bit 3 or bit 8 set, so layers 3 and 8 count.
            trigger.triggeringLayers = new LayerMask[] { 1 << 3, 1 << 8 };
            trigger.particleSystems = new[] { stopped, playing };
            EngineLoop.Frame(0.02f);
        }

        static Collider2D Other(int layer)
        {
            var other = Make<Collider2D>("Other");
            other.gameObject.layer = layer;
            return other;
        }

        [Fact]
        public void AColliderOnAListedLayerStartsTheStoppedSystems()
        {
            trigger.gameObject.SendMessage("OnTriggerEnter2D", Other(8));
            Assert.True(stopped.isPlaying);
            Assert.True(playing.isPlaying);
        }

        [Fact]
        public void AColliderOnAnotherLayerStartsNothing()
        {
            // Layer 5 matches neither mask, so the stopped system must stay stopped.
            trigger.gameObject.SendMessage("OnTriggerEnter2D", Other(5));
            Assert.False(stopped.isPlaying);
        }
    }
}
