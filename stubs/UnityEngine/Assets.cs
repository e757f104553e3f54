// Stand-in for Unity's assets and app services: Resources, AssetBundle, TextAsset, Texture2D, Sprite, audio, PlayerPrefs, Application, Screen, SystemInfo, Debug and Time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.Video;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // <dataPath>/Resources/<path>.<any extension>: .json/.txt as TextAsset, .prefab as GameObject,
        // any file as AudioClip, VideoClip or Sprite. Null when absent.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path.ToLowerInvariant();
            Object asset;
            if (cache.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            string file = FindFile(Application.dataPath + "/Resources", path, systemTypeInstance);
            if (file == null)
            {
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            if (systemTypeInstance == typeof(GameObject))
            {
                asset = ParsePrefab(file);
            }
            else if (systemTypeInstance == typeof(TextAsset))
            {
                asset = new TextAsset(name, File.ReadAllText(file));
            }
            else if (systemTypeInstance == typeof(AudioClip))
            {
                asset = new AudioClip(name);
            }
            else if (systemTypeInstance == typeof(VideoClip))
            {
                asset = new VideoClip(name);
            }
            else
            {
                // Each such asset is an 8 by 8 blank sprite whatever the file holds, while Unity
                // gives the image's own size and pixels.
                Texture2D texture = new Texture2D(name, 8, 8);
                asset = Sprite.Create(texture, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
            }
            cache[key] = asset;
            return asset;
        }

        // Path segments match without regard to case, as Unity's Resources do.
        static string FindFile(string root, string path, Type type)
        {
            string[] parts = path.Split('/');
            string dir = root;
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
            {
                dir = Match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
            }
            if (dir == null || !Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            List<string> fitting = new List<string>();
            foreach (string f in files)
            {
                string ext = Path.GetExtension(f).ToLowerInvariant();
                bool fits;
                if (type == typeof(TextAsset))
                {
                    // Unity also loads .bytes, .csv, .xml, .html, .htm, .yaml and .fnt files as
                    // TextAsset; this stub takes only .json and .txt.
                    fits = ext == ".json" || ext == ".txt";
                }
                else if (type == typeof(GameObject))
                {
                    fits = ext == ".prefab";
                }
                else
                {
                    // Audio, video and sprite requests accept a file of any extension, where Unity
                    // needs an imported asset of that kind; any other type, Texture2D among them,
                    // matches no file, so Load gives null where Unity would load an image as a
                    // Texture2D.
                    fits = type == typeof(AudioClip) || type == typeof(VideoClip) || type == typeof(Sprite);
                }
                if (fits)
                {
                    fitting.Add(f);
                }
            }
            return Match(fitting.ToArray(), parts[parts.Length - 1], true);
        }

        static string Match(string[] paths, string name, bool dropExtension)
        {
            foreach (string p in paths)
            {
                string n = dropExtension ? Path.GetFileNameWithoutExtension(p) : Path.GetFileName(p);
                if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
                {
                    return p;
                }
            }
            return null;
        }

        // Prefab text: first line `name Component...` is the root; each further line
        // `path/relative/to/root Component...` a child. Every object gets a RectTransform.
        static GameObject ParsePrefab(string file)
        {
            GameObject root = null;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] tokens = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens[0].StartsWith("#"))
                {
                    continue;
                }
                GameObject go;
                if (root == null)
                {
                    root = new GameObject(tokens[0], true);
                    go = root;
                }
                else
                {
                    go = root;
                    foreach (string part in tokens[0].Split('/'))
                    {
                        Transform child = go.transform.Find(part);
                        if ((object)child == null)
                        {
                            GameObject made = new GameObject(part, true);
                            made.transform.SetParentRaw(go.transform);
                            child = made.transform;
                        }
                        go = child.gameObject;
                    }
                }
                go.AddComponent(typeof(RectTransform));
                for (int i = 1; i < tokens.Length; i++)
                {
                    Type type = ComponentType(tokens[i]);
                    if (type == null)
                    {
                        Debug.LogError("Unknown component '" + tokens[i] + "' in " + file);
                    }
                    else
                    {
                        go.AddComponent(type);
                    }
                }
            }
            return root;
        }

        static Type ComponentType(string name)
        {
            foreach (string space in new[] { "UnityEngine.UI.", "UnityEngine.", "UnityEngine.Video." })
            {
                Type t = typeof(Object).Assembly.GetType(space + name);
                if (t != null && typeof(Component).IsAssignableFrom(t))
                {
                    return t;
                }
            }
            foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t))
                {
                    return t;
                }
            }
            return null;
        }
    }

    // A bundle file lists `name width height` per line, one blank placeholder texture each.
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>(StringComparer.OrdinalIgnoreCase);

        // "X!assets/Y" is Android's APK assets: streamingAssetsPath/Y.
        public static AssetBundle LoadFromFile(string path)
        {
            int at = path.IndexOf("!assets/", StringComparison.Ordinal);
            if (at >= 0)
            {
                path = Application.streamingAssetsPath + "/" + path.Substring(at + "!assets/".Length);
            }
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return FromText(File.ReadAllText(path), Path.GetFileName(path));
        }

        internal static AssetBundle FromText(string text, string name)
        {
            AssetBundle bundle = new AssetBundle();
            bundle.name = name;
            foreach (string line in text.Split('\n'))
            {
                string[] t = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                int width;
                int height;
                if (t.Length == 3 && int.TryParse(t[1], out width) && int.TryParse(t[2], out height))
                {
                    bundle.textures[t[0]] = new Texture2D(t[0], width, height);
                }
            }
            return bundle;
        }

        public Object LoadAsset(string name, Type type)
        {
            Texture2D texture;
            if (type.IsAssignableFrom(typeof(Texture2D)) && textures.TryGetValue(name, out texture))
            {
                return texture;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Texture2D : Object
    {
        internal Texture2D(string name, int width, int height)
        {
            this.name = name;
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        // Named after its texture.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.rect = rect;
            sprite.name = texture.name;
            return sprite;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip(string name)
        {
            this.name = name;
        }
    }

    // Nothing is decoded: a played source plays until stopped or disabled.
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;

        public AudioClip clip { get; set; }

        public void Play()
        {
            playing = enabled && gameObject.activeInHierarchy;
        }

        public void Stop()
        {
            playing = false;
        }

        void OnDisable()
        {
            playing = false;
        }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.txt, written on each set.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                if (parts[0] == "i")
                {
                    values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    values[key] = value;
                }
            }
        }

        static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string value = pair.Value is int ? ((int)pair.Value).ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
                sb.Append(pair.Value is int ? "i" : "s").Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value ?? "";
            Save();
        }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        // The output folder.
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            // On Android Unity gives a jar:file URL into the APK here, which File cannot open;
            // this stub gives a plain folder that File reads directly.
            get { return dataPath + "/StreamingAssets"; }
        }

        // As given to Host.Start.
        public static string persistentDataPath { get; internal set; }

        // The build target: the SDK wrapper is Android-only.
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 750 by 1334 unless set from within this assembly, while Unity reports the
        /// device's actual screen size.
        /// </summary>
        public static int width { get; internal set; } = 750;
        public static int height { get; internal set; } = 1334;
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            // Always this fixed text, while Unity returns the device's real model name.
            get { return "Android Phone"; }
        }
    }

    // One line to standard output per message.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(string.Format(format, args));
        }
    }

    // The game clock; only Host.Frame moves it.
    public static class Time
    {
        public static float time { get; internal set; }
    }
}
