// Stand-in for UnityEngine.JsonUtility (Unity engine): Newtonsoft.Json over Unity's rules (public and
// [SerializeField] fields, no properties, the engine's own structs and classes such as AnimationCurve too); Unity
// object references are written and read by name, a LayerMask is read from its layers' names.
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Error = (s, e) =>
            {
                // A JSON error is logged as a warning and reading goes on here, while Unity's
                // FromJson throws an ArgumentException for malformed JSON.
                Debug.LogWarning("JsonUtility: " + e.ErrorContext.Error.Message);
                e.ErrorContext.Handled = true;
            }
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            // An array or list at the root is handed to Newtonsoft as is here; Unity's JsonUtility
            // only handles an object at the root.
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!IsSerializableType(f.FieldType, true)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(SerializeReference), false);
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            return !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Namespace?.StartsWith("System") != true && !t.ContainsGenericParameters;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.Assembly == typeof(Object).Assembly && (objectType.IsValueType || !typeof(Object).IsAssignableFrom(objectType)))
                {
                    return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false)).Cast<MemberInfo>().ToList();
                }

                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                Type t = ((FieldInfo)member).FieldType;
                if (typeof(Object).IsAssignableFrom(t)) p.Converter = ObjectRefConverter.Instance;
                if (t == typeof(LayerMask)) p.Converter = LayerNamesConverter.Instance;
                Type item = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericArguments().Length == 1 ? t.GetGenericArguments()[0] : null;
                if (item != null && typeof(Object).IsAssignableFrom(item)) p.ItemConverter = ObjectRefConverter.Instance;
                return p;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                bool receiver = typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType) && !objectType.IsAbstract && !objectType.IsInterface;
                JsonContract c = receiver ? CreateObjectContract(objectType) : base.CreateContract(objectType);
                if (receiver)
                {
                    c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }

                return c;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface && !objectType.IsValueType)
                {
                    bool plain = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                    c.OverrideCreator = null;
                    c.DefaultCreator = () => plain ? Activator.CreateInstance(objectType, true) : FormatterServices.GetUninitializedObject(objectType);
                }

                return c;
            }
        }

        // A LayerMask may be given by its layers' names (["Water", "Item"]), as the inspector shows it.
        private sealed class LayerNamesConverter : JsonConverter
        {
            public static readonly LayerNamesConverter Instance = new LayerNamesConverter();

            public override bool CanConvert(Type objectType) => objectType == typeof(LayerMask);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((LayerMask)value).value);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token is JArray names) return (LayerMask)LayerMask.GetMask(names.Select(n => (string)n).ToArray());
                if (token is JObject o) return (LayerMask)((int?)o["m_Mask"] ?? 0);
                return (LayerMask)(int)token;
            }
        }

        private sealed class ObjectRefConverter : JsonConverter
        {
            public static readonly ObjectRefConverter Instance = new ObjectRefConverter();

            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Unity's ToJson writes a reference as an object holding its instance id, not its
                // name.
                if (Object.IsNull(value as Object)) writer.WriteNull();
                else writer.WriteValue(((Object)value).name);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.Null) return null;
                if (token.Type == JTokenType.String) return Placeholders.Named(objectType, (string)token);
                if (token is JObject o)
                {
                    string n = (string)o["name"] ?? objectType.Name;
                    Object made = typeof(ScriptableObject).IsAssignableFrom(objectType) ? Placeholders.NewScriptableObject(objectType) : Placeholders.Named(objectType, n, (bool?)o["$prefab"] == true);
                    if (made is GameObject g) Placeholders.Populate(g.transform, o.ToString());
                    else if (made != null) Placeholders.Populate(made, o.ToString());
                    if (made is ScriptableObject so)
                    {
                        Placeholders.Fill(so);
                        so.Wake();
                    }

                    if (made != null) made.name = n;
                    return made;
                }

                return existingValue;
            }
        }
    }
}
