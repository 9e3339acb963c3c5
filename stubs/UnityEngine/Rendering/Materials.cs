// Engine stand-in: Shader, Material, MaterialPropertyBlock and renderers as plain property stores (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the asked name, unlike Unity, whose Shader.Find returns
        /// null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Colour and texture properties by name; a property exists once it was set.</summary>
    public partial class Material : Object
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
        /// <summary>
        /// True only for a name set on this material, unlike Unity, where HasProperty asks whether
        /// the material's shader declares the property.
        /// </summary>
        public bool HasProperty(string name) => colors.ContainsKey(name) || textures.ContainsKey(name);

        public void CopyPropertiesFromMaterial(Material source)
        {
            shader = source.shader;
            colors.Clear(); textures.Clear();
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
        }
    }

    /// <summary>Per-renderer overrides of material properties.</summary>
    public sealed partial class MaterialPropertyBlock
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public bool isEmpty => colors.Count == 0 && textures.Count == 0;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
        public void Clear() { colors.Clear(); textures.Clear(); }

        internal void CopyTo(MaterialPropertyBlock target)
        {
            target.Clear();
            foreach (var p in colors) target.colors[p.Key] = p.Value;
            foreach (var p in textures) target.textures[p.Key] = p.Value;
        }
    }

    /// <summary>Keeps its materials and a copy of the property block per material slot.</summary>
    public partial class Renderer : Component
    {
        readonly Dictionary<int, MaterialPropertyBlock> blocks = new Dictionary<int, MaterialPropertyBlock>();

        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new[] { value }; else sharedMaterials[0] = value; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            if (blocks.TryGetValue(materialIndex, out var stored)) stored.CopyTo(properties);
            else properties.Clear();
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            var stored = new MaterialPropertyBlock();
            properties?.CopyTo(stored);
            blocks[materialIndex] = stored;
        }
    }

    public partial class MeshRenderer : Renderer { }
}

namespace UnityEngine.Rendering
{
    /// <summary>The scripts name this namespace in their usings; this is its one type here.</summary>
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
