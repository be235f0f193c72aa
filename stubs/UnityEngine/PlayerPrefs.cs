// Stand-in for Unity's PlayerPrefs and JsonUtility. Prefs are kept in a JSON file under
// Application.persistentDataPath, written on every change so that a second start reads them back.
// JsonUtility hands the work to Newtonsoft.Json with Unity's rules: public and [SerializeField]
// fields only, and ISerializationCallbackReceiver called around it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        private static Dictionary<string, JToken> s_dValues;
        private static string s_sFile;

        private static Dictionary<string, JToken> Values
        {
            get
            {
                string sFile = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (s_dValues == null || s_sFile != sFile)
                {
                    s_sFile = sFile;
                    s_dValues = File.Exists(sFile)
                        ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(sFile))
                        : new Dictionary<string, JToken>();
                }
                return s_dValues;
            }
        }

        /// <summary>Forgets the values in memory, so the next call reads the file again.</summary>
        internal static void Reload()
        {
            s_dValues = null;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            JToken pValue;
            return Values.TryGetValue(key, out pValue) && pValue.Type == JTokenType.Integer ? pValue.Value<int>() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            JToken pValue;
            return Values.TryGetValue(key, out pValue) && pValue.Type == JTokenType.Float ? pValue.Value<float>() : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            JToken pValue;
            return Values.TryGetValue(key, out pValue) && pValue.Type == JTokenType.String ? pValue.Value<string>() : defaultValue;
        }

        public static void Save()
        {
            if (s_dValues != null)
            {
                File.WriteAllText(s_sFile, JsonConvert.SerializeObject(s_dValues, Formatting.Indented));
            }
        }

        private static void Set(string sKey, JToken pValue)
        {
            Values[sKey] = pValue;
            Save();
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static partial class JsonUtility
    {
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> lMembers = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Unlike Unity's JsonUtility, a field's type need not be marked
                        // [Serializable], and dictionary fields are written and read through
                        // Newtonsoft's own handling rather than skipped.
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), true)
                            && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            lMembers.Add(f);
                        }
                    }
                }
                return lMembers;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty pProperty = base.CreateProperty(member, memberSerialization);
                pProperty.Readable = true;
                pProperty.Writable = true;
                return pProperty;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract pContract = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    pContract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    pContract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return pContract;
            }
        }

        private static readonly JsonSerializerSettings s_pSettings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            NullValueHandling = NullValueHandling.Include
        };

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
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_pSettings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(json, type, s_pSettings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, s_pSettings);
        }
    }
}
