// Engine stand-in: asset types (sprites, textures, audio clips) as plain named objects.
namespace UnityEngine
{
    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public partial class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }
    public partial class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }
}

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        /// <summary>
        /// Apply does nothing here; in Unity it uploads the pending pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public partial class Camera : Behaviour
    {
        public static Camera main => System.Array.Find(FindObjectsOfType<Camera>(), c => c.CompareTag("MainCamera"));
    }
}
