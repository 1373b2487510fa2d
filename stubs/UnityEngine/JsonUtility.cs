// Stand-in for UnityEngine's JsonUtility (engine not available here), handed on to Newtonsoft.Json with
// Unity's rules: public fields and [SerializeField] private fields, no properties; serialization callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Converts objects to and from JSON the way Unity's serializer sees them.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);

        /// <summary>
        /// This stub has no check on T, so it builds new instances of any type. Unity's
        /// JsonUtility.FromJson throws instead when T derives from UnityEngine.Object, such as a
        /// MonoBehaviour or ScriptableObject; those types can only be filled through
        /// FromJsonOverwrite.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, s_Settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);

        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                foreach (FieldInfo f in CloneHelper.SerializedFields(objectType))
                {
                    if (CloneHelper.IsSerializable(f.FieldType) && !HoldsEngineObjects(f.FieldType) && !CloneHelper.IsUnityEvent(f.FieldType))
                    {
                        members.Add(f);
                    }
                }
                return members;
            }

            private static bool HoldsEngineObjects(Type t)
            {
                if (t.IsArray)
                {
                    t = t.GetElementType();
                }
                else if (t.IsGenericType)
                {
                    t = t.GetGenericArguments()[0];
                }
                return typeof(Object).IsAssignableFrom(t);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }
        }
    }
}
