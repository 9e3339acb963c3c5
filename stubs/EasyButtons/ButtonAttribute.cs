// Replacement of the outside inspector-button attribute: marks a method the editor shows as a button
// (no editor here, so it only carries its name).
using System;

namespace EasyButtons
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public string Name { get; }
        public ButtonAttribute(string name = null) { Name = name; }
    }
}
