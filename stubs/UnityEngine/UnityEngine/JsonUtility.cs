// Stand-in for UnityEngine.JsonUtility (Unity engine): Newtonsoft.Json driven by Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        private static readonly UnityContractResolver s_Resolver = new UnityContractResolver();

        private static JsonSerializerSettings Settings
        {
            get
            {
                return new JsonSerializerSettings
                {
                    ContractResolver = s_Resolver,
                    ObjectCreationHandling = ObjectCreationHandling.Replace,
                    ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    TypeNameHandling = TypeNameHandling.None,
                    FloatParseHandling = FloatParseHandling.Double,
                    Culture = CultureInfo.InvariantCulture,
                    MaxDepth = 64
                };
            }
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            Type type = obj.GetType();
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || typeof(IEnumerable).IsAssignableFrom(type))
            {
                return "{}";
            }
            var serializer = JsonSerializer.Create(Settings);
            using (var stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            using (var writer = new JsonTextWriter(stringWriter))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                serializer.Serialize(writer, obj, type);
                writer.Flush();
                return stringWriter.ToString();
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            try
            {
                object result = JsonConvert.DeserializeObject(json, type, Settings);
                return result ?? s_Resolver.CreateInstance(type);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            try
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // Unity's rules: fields only (public or [SerializeField], not static/const/readonly/[NonSerialized]) whose type Unity
        // serializes; UnityEngine.Object references as {"instanceID":n}; no dictionaries, no nested collections.
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

            internal object CreateInstance(Type type)
            {
                if (type.IsAbstract || type.IsInterface)
                {
                    return null;
                }
                ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(type);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                contract.CreatorParameters.Clear();
                contract.OverrideCreator = null;
                if (!objectType.IsAbstract && !objectType.IsInterface)
                {
                    contract.DefaultCreator = () => CreateInstance(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // Unity structs and [Serializable] classes are objects of fields, whatever interfaces or converters they have.
                if (!objectType.IsPrimitive && objectType != typeof(string) && !objectType.IsEnum && !objectType.IsArray
                    && !IsList(objectType) && !typeof(IDictionary).IsAssignableFrom(objectType)
                    && (Nullable.GetUnderlyingType(objectType) == null)
                    && (objectType.Namespace == null || !objectType.Namespace.StartsWith("System", StringComparison.Ordinal)))
                {
                    return CreateObjectContract(objectType);
                }
                return base.CreateContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                var chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    // Engine base classes of scripts (MonoBehaviour, Component, Object, ...) add nothing to a script's JSON.
                    if (t != objectType && t.Assembly == s_EngineAssembly && typeof(Object).IsAssignableFrom(t))
                    {
                        break;
                    }
                    chain.Insert(0, t);
                }
                var names = new HashSet<string>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerializedField(field) && names.Add(field.Name))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                FieldInfo field = (FieldInfo)member;
                property.PropertyName = field.Name;
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                property.ShouldSerialize = null;
                // Null arrays, lists and nested serializable objects are written as JSON null
                // here, whereas Unity's serializer writes an empty array or an object with default
                // field values.
                property.NullValueHandling = NullValueHandling.Include;
                Type fieldType = field.FieldType;
                if (typeof(Object).IsAssignableFrom(fieldType))
                {
                    property.Converter = ObjectReferenceConverter.Instance;
                }
                else
                {
                    Type element = ElementType(fieldType);
                    if (element != null && typeof(Object).IsAssignableFrom(element))
                    {
                        property.ItemConverter = ObjectReferenceConverter.Instance;
                    }
                }
                if (fieldType == typeof(string))
                {
                    property.ValueProvider = new NullAsEmptyStringProvider(property.ValueProvider);
                }
                return property;
            }

            private static bool IsSerializedField(FieldInfo field)
            {
                if (field.IsStatic || field.IsLiteral || field.IsInitOnly || field.IsNotSerialized)
                {
                    return false;
                }
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                {
                    return false;
                }
                if (field.Name.IndexOf('<') >= 0)
                {
                    return false;
                }
                return IsSerializableType(field.FieldType, true);
            }

            private static bool IsSerializableType(Type type, bool allowCollection)
            {
                if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
                {
                    return type != typeof(IntPtr) && type != typeof(UIntPtr);
                }
                if (typeof(Object).IsAssignableFrom(type))
                {
                    return true;
                }
                Type element = ElementType(type);
                if (element != null)
                {
                    return allowCollection && IsSerializableType(element, false);
                }
                if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type)
                    || type.IsPointer || type == typeof(object))
                {
                    return false;
                }
                if (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal))
                {
                    return false;
                }
                if (typeof(IDictionary).IsAssignableFrom(type))
                {
                    return false;
                }
                return type.Assembly == s_EngineAssembly || type.IsSerializable;
            }

            private static bool IsList(Type type)
            {
                return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            }

            private static Type ElementType(Type type)
            {
                if (type.IsArray)
                {
                    return type.GetArrayRank() == 1 ? type.GetElementType() : typeof(void);
                }
                return IsList(type) ? type.GetGenericArguments()[0] : null;
            }
        }

        private sealed class NullAsEmptyStringProvider : IValueProvider
        {
            private readonly IValueProvider m_Inner;

            public NullAsEmptyStringProvider(IValueProvider inner)
            {
                m_Inner = inner;
            }

            public object GetValue(object target)
            {
                return m_Inner.GetValue(target) ?? "";
            }

            public void SetValue(object target, object value)
            {
                m_Inner.SetValue(target, value);
            }
        }

        // A reference to an engine object: written as {"instanceID":n}; read back through the object model's lookup when it has one.
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            internal static readonly ObjectReferenceConverter Instance = new ObjectReferenceConverter();

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                Object obj = value as Object;
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(obj == null ? 0 : obj.GetInstanceID());
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                Newtonsoft.Json.Linq.JToken token = Newtonsoft.Json.Linq.JToken.ReadFrom(reader);
                Newtonsoft.Json.Linq.JToken id = token.Type == Newtonsoft.Json.Linq.JTokenType.Object ? token["instanceID"] : null;
                if (id == null || id.Type != Newtonsoft.Json.Linq.JTokenType.Integer || (int)id == 0)
                {
                    return null;
                }
                Object found = FindObjectFromInstanceID((int)id);
                return found != null && objectType.IsInstanceOfType(found) ? found : null;
            }
        }

        // Live scene objects and ScriptableObjects can be found again by id; other assets read back as null.
        private static Object FindObjectFromInstanceID(int instanceID)
        {
            foreach (Object candidate in UnityEngine.StandIn.ObjectRegistry.EnumerateObjectsOfType(typeof(Object), true))
            {
                if (candidate.GetInstanceID() == instanceID)
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}
