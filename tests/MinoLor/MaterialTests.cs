/*
 * Checks MaterialPropertyBlockSetter, which batches colour and texture changes into the property
 * block of one material slot on a renderer. It also checks MaterialWithMemory, which puts a
 * material back to the values it held when wrapped.
 */
using MinoLor;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MaterialTests : EngineTest
    {
        static readonly Color Red = new Color(1, 0, 0), Green = new Color(0, 1, 0), Blue = new Color(0, 0, 1);

        [Fact]
        public void PropertyBlockSetterSchedulesAppliesFlushesAndResets()
        {
            var renderer = Make<MeshRenderer>();
            // Two materials so the setter can target index 1, where a block holding _Other is
            // already set; the asserts show the setter keeps that value when it writes.
            renderer.sharedMaterials = new[] { new Material(Shader.Find("Lit")), new Material(Shader.Find("Lit")) };
            var earlier = new MaterialPropertyBlock();
            earlier.SetColor("_Other", Green);
            renderer.SetPropertyBlock(earlier, 1);
            var setter = renderer.gameObject.AddComponent<MaterialPropertyBlockSetter>();
            setter.Renderer = renderer;
            setter.MaterialIndex = 1;
            setter.DefaultTextureColors = new[] { new MaterialPropertyBlockSetter.PropertyDefaultColor { ShaderPropertyName = "_Mask", ShaderDefaultColor = Red } };
            EngineLoop.Frame(0.02f);

            setter.ScheduleColorChange("_BaseColor", Green);
            // Two scheduled colours for one property: the later one, Blue, is what Flush writes.
            setter.ScheduleColorChange("_BaseColor", Blue);
            // A null texture for _Mask yields a generated Texture2D filled with the default colour
            // registered for that property, red here.
            setter.ScheduleTextureChange("_Mask", null);
            setter.Flush();

            var block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block, 1);
            Assert.Equal(Blue, block.GetColor("_BaseColor"));
            Assert.Equal(Green, block.GetColor("_Other"));
            var tex = Assert.IsType<Texture2D>(block.GetTexture("_Mask"));
            Assert.Equal(Red, tex.GetPixel(3, 3));
            Assert.False(setter.HasScheduledChanges());

            // Apply after another null schedule reuses the same generated texture instead of
            // making a new one.
            setter.ScheduleTextureChange("_Mask", null);
            setter.Apply();
            renderer.GetPropertyBlock(block, 1);
            Assert.Same(tex, block.GetTexture("_Mask"));

            // ResetProperties empties the block and puts changes back in the schedule, as
            // HasScheduledChanges turns true again.
            setter.ResetProperties();
            renderer.GetPropertyBlock(block, 1);
            Assert.True(block.isEmpty);
            Assert.True(setter.HasScheduledChanges());
        }

        [Fact]
        public void MaterialWithMemoryRestoresTheMemorisedValues()
        {
            var material = new Material(Shader.Find("Lit"));
            material.SetColor("_Color", Red);
            var renderer = Make<MeshRenderer>();
            renderer.sharedMaterial = material;
            EngineLoop.Frame(0.02f);
            var memory = new MaterialWithMemory(material);

            material.SetColor("_Color", Blue);
            material.SetTexture("_MainTex", new Texture2D(2, 2));
            // Restore returns true, keeps the same material object and undoes both the colour and
            // the later-set texture; after Clear it has nothing to restore and returns false.
            Assert.True(memory.Restore());

            Assert.Same(material, renderer.sharedMaterial);
            Assert.Equal(Red, renderer.sharedMaterial.GetColor("_Color"));
            Assert.Null(material.GetTexture("_MainTex"));
            memory.Clear();
            Assert.False(memory.Restore());
        }
    }
}
