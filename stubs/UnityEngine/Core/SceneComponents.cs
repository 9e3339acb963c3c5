// Engine stand-in: Camera clip plane, Light, Rigidbody2D and HingeJoint2D as plain state (nothing is rendered or simulated).
namespace UnityEngine
{
    public partial class Camera
    {
        public float farClipPlane { get; set; } = 1000f;
    }

    public partial class Light : Behaviour { }

    /// <summary>The body's pose is its transform's (x, y and the angle around z); velocities are kept as set.</summary>
    public partial class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public float rotation
        {
            get => transform.eulerAngles.z;
            set { var e = transform.eulerAngles; e.z = value; transform.eulerAngles = e; }
        }
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
    }

    public partial class HingeJoint2D : Behaviour { }
}
