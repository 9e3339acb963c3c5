// Engine stand-in: LayerMask, Collider2D and ParticleSystem as plain state (no physics, no particles are simulated).
namespace UnityEngine
{
    public partial struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    /// <summary>Trigger contacts reach scripts as messages (GameObject.SendMessage("OnTriggerEnter2D", other)).</summary>
    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
