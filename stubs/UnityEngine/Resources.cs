// Stands in for the Unity engine: Resources and TextAsset. The game's Resources folder is not
// shipped, so Load of a GameObject or component type gives a blank prefab (an asset GameObject named
// after the path's last part, holding that component; cached per path) that Instantiate clones; art
// (materials, textures, fonts, clips, meshes) gives a blank placeholder of the asked type; a
// TextAsset reads the file where a Resources folder under src/ holds one, else Load returns null.
// LoadAll gives the one blank prefab or placeholder of its path (a folder's own files for TextAsset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static List<string> s_Roots;

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset))
            {
                foreach (var root in Roots())
                {
                    var dir = Path.GetDirectoryName(Path.Combine(root, path));
                    if (!Directory.Exists(dir)) continue;
                    var file = Directory.GetFiles(dir, last + ".*").FirstOrDefault(f => !f.EndsWith(".meta"));
                    if (file != null) return new TextAsset(last, File.ReadAllBytes(file));
                }
                return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!s_Cache.TryGetValue("prefab:" + path, out var o)) s_Cache["prefab:" + path] = o = new GameObject(last, true);
                var go = (GameObject)o;
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                var ct = Serialization.Concrete(type);
                return go.GetComponent(type) ?? (ct == null ? null : go.AddComponent(ct));
            }
            string key = type.FullName + ":" + path;
            if (!s_Cache.TryGetValue(key, out var asset))
            {
                var at = Serialization.Concrete(type);
                if (at == null) return null;
                s_Cache[key] = asset = (Object)Serialization.New(at);
                asset.name = last;
            }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset)) { var one = Load<T>(path); return one == null ? new T[0] : new[] { one }; }
            var l = new List<T>();
            foreach (var root in Roots())
                if (Directory.Exists(Path.Combine(root, path)))
                    foreach (var f in Directory.GetFiles(Path.Combine(root, path)).Where(f => !f.EndsWith(".meta")))
                        l.Add((T)(Object)new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f)));
            return l.ToArray();
        }

        public static void UnloadUnusedAssets() { }

        /// <summary>The Resources folders under the game's src/ (found from the working or the program's folder upwards).</summary>
        static List<string> Roots()
        {
            if (s_Roots != null) return s_Roots;
            s_Roots = new List<string>();
            foreach (var start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj")))
                    {
                        s_Roots.AddRange(Directory.GetDirectories(Path.Combine(d.FullName, "src"), "Resources", SearchOption.AllDirectories));
                        return s_Roots;
                    }
            return s_Roots;
        }

        internal static void Reset() { s_Cache.Clear(); }
    }
}
