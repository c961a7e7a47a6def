// Stand-ins for UnityEngine.PlayerPrefs (kept in a file under Application.persistentDataPath), TextAsset, Resources
// (text files load as TextAsset, *.prefab descriptions as GameObjects, art as blank placeholders named after the path),
// SceneManagement (loads go through the host) and JsonUtility (public and [SerializeField] fields, as Unity's).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string file;
        static Dictionary<string, object> Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values == null || file != path)
                {
                    file = path;
                    values = new Dictionary<string, object>();
                    if (File.Exists(path))
                        foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)))
                            values[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
                }
                return values;
            }
        }
        /// <summary>
        /// Writes the whole file to disk on every change in this stub, unlike Unity, which keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save() { File.WriteAllText(file ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject(Values, Formatting.Indented)); }
        internal static void Reset() { values = null; file = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
        public override string ToString() { return content; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public static class Resources
    {
        // The folder of src/Resources as copied beside the program.
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Reset() { cache.Clear(); }

        static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject)
                   && !typeof(Component).IsAssignableFrom(type) && type != typeof(TextAsset);
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && found != null) return found;
            if (IsArt(type)) found = Blank(type, path);
            else
            {
                var prefab = Path.Combine(Root, path + ".prefab");
                var text = TextFile(path);
                if ((type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)) && File.Exists(prefab))
                {
                    var go = ObjectDescription.BuildPrefab(File.ReadAllText(prefab), Path.GetFileName(path));
                    found = typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
                }
                else if ((type == typeof(TextAsset) || type == typeof(Object)) && text != null)
                    found = new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
            }
            if (found == null) return null;
            cache[key] = found;
            return found;
        }
        static string TextFile(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".prefab"))
                   ?? (File.Exists(Path.Combine(Root, path)) ? Path.Combine(Root, path) : null);
        }
        internal static Object Blank(Type type, string path)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return o;
        }

        // Art folders hold no files here: a "<folder>.list" text file names the blank assets the folder would hold.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = Path.Combine(Root, path + ".list");
            if (IsArt(typeof(T)) && File.Exists(list))
                return File.ReadAllLines(list).Where(l => l.Trim().Length > 0).Select(n => Load<T>(path + "/" + n.Trim())).ToArray();
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct()
                .Select(n => Load<T>(path + "/" + n)).Where(o => o != null).ToArray();
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // Loads the asset at once, before returning, and only marks the request done on the
            // next frame; Unity loads in the background.
            return new ResourceRequest { loaded = Load(path, type), doneFrame = Time.frameCount + 1 };
        }
        /// <summary>
        /// Unloads nothing in this stub and is done at once, unlike Unity, which frees assets that
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { doneFrame = Time.frameCount }; }
        // Every live scene object of the type, inactive ones too.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            // Unlike Unity, which also returns loaded assets such as textures and prefabs, this
            // looks only through the objects the loop has live.
            var found = new List<Object>();
            foreach (var go in EngineLoop.LiveObjects())
            {
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
            }
            return found.ToArray();
        }
        /// <summary>
        /// Loads from the Resources folder like any other path in this stub, unlike Unity, which
        /// gives the engine's built-in assets.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object GetBuiltinResource(Type type, string path) { return Load(path, type); }
    }

    public static class JsonUtility
    {
        class UnityContract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized)
                    .Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityContract(), ObjectCreationHandling = ObjectCreationHandling.Replace };
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, settings); }
        public static void FromJsonOverwrite(string json, object target) { JsonConvert.PopulateObject(json, target, settings); }
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
    }

    // No network here: every request ends at once with an error.
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url) { this.url = url; }
        public string url;
        public string error { get { return "No network: " + url; } }
        public bool isDone { get { return true; } }
        public string text { get { return ""; } }
        public byte[] bytes { get { return new byte[0]; } }
        public Texture2D texture { get { return new Texture2D(2, 2); } }
        public void LoadImageIntoTexture(Texture2D tex) { }
        public void Dispose() { }
        public override bool keepWaiting { get { return false; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineLoop.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = EngineLoop.CurrentScene, buildIndex = EngineLoop.SceneIndex(EngineLoop.CurrentScene) }; }
    }
}
