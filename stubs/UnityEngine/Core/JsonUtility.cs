// Engine stand-in: JsonUtility with the engine's field rules, handing the json work on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Serialises the fields the engine serialises: public fields and [SerializeField] non-public ones (base
    /// classes first), not static, readonly or [NonSerialized], of serialisable types: primitives, strings,
    /// enums (as numbers), the engine's structs (Vector2/3/4, Quaternion, Color, Rect), [Serializable]
    /// classes and structs, and arrays / lists of those (not of lists). No properties, no dictionaries.
    /// A null string, list or object is written as "", [] or a new object, as the engine does.
    /// </summary>
    public static partial class JsonUtility
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new EngineContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
        });

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var text = new StringWriter();
            using (var writer = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                serializer.Serialize(writer, obj);
            return text.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            using (var reader = new JsonTextReader(new StringReader(json ?? "")))
                return serializer.Deserialize(reader, type);
        }

        /// <summary>Writes the fields the json names into the object; the others keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            using (var reader = new JsonTextReader(new StringReader(json ?? "")))
                serializer.Populate(reader, objectToOverwrite);
        }

        sealed class EngineContractResolver : DefaultContractResolver
        {
            static bool IsEngineStruct(Type t) => t.IsValueType && t.Assembly == typeof(Object).Assembly && !t.IsEnum;

            internal static bool IsSerializableType(Type t)
            {
                if (t.IsPrimitive || t == typeof(string) || t.IsEnum || IsEngineStruct(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
                var element = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
                    : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                if (element != null) return !element.IsArray && !(element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(element);
                return !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                    && t.Assembly != typeof(object).Assembly && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>));
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                    chain.Insert(0, t);
                return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                // Created as the engine creates them: by the parameterless constructor if there is one.
                var ctor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                contract.DefaultCreator = ctor != null || objectType.IsValueType ? () => Activator.CreateInstance(objectType, true) : () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
                contract.OverrideCreator = null;
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                property.ValueProvider = new NotNullValueProvider(property.ValueProvider, ((FieldInfo)member).FieldType);
                return property;
            }
        }

        /// <summary>Reads a null string / array / list / object field as "", empty or a new object.</summary>
        sealed class NotNullValueProvider : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;
            public NotNullValueProvider(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);
            public object GetValue(object target)
            {
                var value = inner.GetValue(target);
                if (value != null) return value;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return Activator.CreateInstance(type, true);
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }
    }
}
