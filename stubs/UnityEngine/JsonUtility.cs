// Stand-in for Unity's JsonUtility: JSON of the serialized fields (public, or [SerializeField]), as Unity writes them.
using System;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } }
        };

        static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (var f in Cloner.SerializedFields(info.Type))
            {
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                // Null strings become ""; other null fields stay JSON null, whereas Unity writes a
                // null serializable class field as a default object.
                p.Get = o => f.GetValue(o) ?? (f.FieldType == typeof(string) ? "" : null);
                p.Set = (o, v) => f.SetValue(o, v);
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, options);
    }
}
