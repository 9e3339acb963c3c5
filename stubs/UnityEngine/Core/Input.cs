// Engine stand-in: Input, whose pointer position is set by the host's part (no devices are read).
namespace UnityEngine
{
    public static partial class Input
    {
        public static Vector3 mousePosition { get; set; }
    }
}
