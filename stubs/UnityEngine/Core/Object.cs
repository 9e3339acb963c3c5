// Engine stand-in: base of every engine object, with the engine's null rules for destroyed objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextInstanceId = 1;
        readonly int instanceId = nextInstanceId++;
        internal bool isDestroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.isDestroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>Destroyed at the end of the current frame (at once outside a frame's scripts).</summary>
        public static void Destroy(Object obj, float t = 0f) => EngineLoop.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
            => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            var found = new List<Object>();
            foreach (var go in EngineLoop.LoadedObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.isDestroyed) found.Add(c);
            }
            return found.ToArray();
        }
        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
            => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
    }

    /// <summary>
    /// Only some of the engine's flags are named; DontSave (52) and HideAndDontSave (61) also set
    /// bits that have no member here.
    /// </summary>
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
}
