// Stand-in for the Unity engine's attributes, yield instructions, Debug, Application, Input and
// JsonUtility. JsonUtility writes what Unity serializes (public and [SerializeField] fields) through
// System.Text.Json; Input.mousePosition and Application.persistentDataPath can be set by the host.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public class WaitForEndOfFrame { }

    public class WaitForFixedUpdate { }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>The environment variable PERSISTENT_DATA_PATH points it elsewhere.</summary>
        public static string persistentDataPath { get; set; } =
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "SaveData");
    }

    public static class Input
    {
        /// <summary>Where the host's pointer is.</summary>
        public static Vector3 mousePosition { get; set; }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFields } }
        };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);

        /// <summary>Fields missing from the JSON keep the class defaults; a list read replaces the default one.</summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);

        static void SerializedFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (FieldInfo field in info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!Object.IsSerialized(field)) continue;
                JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                property.Get = field.GetValue;
                property.Set = field.SetValue;
                info.Properties.Add(property);
            }
            if (!info.Type.IsValueType && info.Type.GetConstructor(Type.EmptyTypes) == null)
            {
                info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
            }
        }
    }
}
