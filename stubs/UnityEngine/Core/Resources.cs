// Engine stand-in: Resources.Load gives a blank placeholder asset of the asked type, named by its path (there is no art).
using System;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var asset = typeof(T) == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return (T)asset;
        }
    }
}
