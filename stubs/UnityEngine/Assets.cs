/*
 * Stand-in for the engine's asset loading and saved settings. Resources.Load reads
 * Assets/Resources/<path>.<ext> (the folder is found above the program, or set by the
 * RESOURCES_PATH environment variable): .png (a Texture2D sized from its header), .json/.txt
 * (TextAsset), .wav (AudioClip), .mat (Material: "shader:" and "color:" lines), .prefab (a
 * GameObject asset: one component type name a line, a renderer's line may add ": <material path>"). PlayerPrefs persist to a file, the
 * PLAYERPREFS_PATH environment variable or a file in the user's local application data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static string s_root;

        static readonly string[][] s_extensions =
        {
            new[] { ".png", "Texture2D" }, new[] { ".json", "TextAsset" }, new[] { ".txt", "TextAsset" },
            new[] { ".wav", "AudioClip" }, new[] { ".mat", "Material" }, new[] { ".prefab", "GameObject" },
        };

        public static string Root
        {
            get
            {
                if (s_root != null) return s_root;
                string env = Environment.GetEnvironmentVariable("RESOURCES_PATH");
                if (!string.IsNullOrEmpty(env)) return s_root = env;
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "Assets", "Resources");
                        if (Directory.Exists(candidate)) return s_root = candidate;
                    }
                return s_root = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>The asset at the path whose kind fits the type; null when there is none.</summary>
        public static Object Load(string path, Type type)
        {
            foreach (string[] ext in s_extensions)
            {
                Type kind = typeof(Object).Assembly.GetType("UnityEngine." + ext[1]);
                if (!type.IsAssignableFrom(kind)) continue;
                string file = Path.Combine(Root, path + ext[0]);
                if (!File.Exists(file)) continue;
                Object asset;
                if (!s_loaded.TryGetValue(file, out asset))
                {
                    asset = Read(file, ext[0]);
                    asset.name = Path.GetFileNameWithoutExtension(file);
                    asset.isAsset = true;
                    s_loaded[file] = asset;
                }
                return asset;
            }
            return null;
        }

        static Object Read(string file, string extension)
        {
            switch (extension)
            {
                case ".png":
                    byte[] png = File.ReadAllBytes(file);
                    // Only the size is read, from the big-endian width and height fields of the
                    // PNG header at bytes 16 and 20. The file's pixels are not loaded, unlike
                    // Unity, where the texture holds the image.
                    return new Texture2D(BigEndian(png, 16), BigEndian(png, 20));
                case ".wav":
                    byte[] wav = File.ReadAllBytes(file);
                    AudioClip clip = new AudioClip();
                    int byteRate = BitConverter.ToInt32(wav, 28);
                    // Length is the data after a 44-byte header divided by the byte rate stored at
                    // byte 28: 88244 bytes at 88200 bytes a second give 1 s. Unity takes the
                    // length from the decoded clip instead.
                    clip.length = byteRate == 0 ? 0 : (float)(wav.Length - 44) / byteRate;
                    return clip;
                case ".mat":
                    Material material = new Material((Shader)null);
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] pair = line.Split(new[] { ':' }, 2);
                        if (line.StartsWith("#") || pair.Length < 2) continue;
                        string value = pair[1].Trim();
                        if (pair[0].Trim() == "shader") material.shader = Shader.Find(value);
                        if (pair[0].Trim() == "color")
                        {
                            string[] c = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            material.color = new Color(F(c[0]), F(c[1]), F(c[2]), F(c[3]));
                        }
                    }
                    return material;
                case ".prefab":
                    GameObject prefab = new GameObject(Path.GetFileNameWithoutExtension(file), true);
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] entry = line.Split(new[] { ':' }, 2);
                        string typeName = entry[0].Trim();
                        if (typeName.Length == 0 || typeName.StartsWith("#")) continue;
                        Component part = prefab.AddComponent(typeof(Object).Assembly.GetType("UnityEngine." + typeName, true));
                        if (part is Renderer && entry.Length > 1) ((Renderer)part).sharedMaterial = (Material)Load(entry[1].Trim(), typeof(Material));
                    }
                    return prefab;
                default:
                    TextAsset text = new TextAsset();
                    text.text = File.ReadAllText(file);
                    return text;
            }
        }

        static int BigEndian(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;

        public static string FilePath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (!string.IsNullOrEmpty(env)) return env;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-player", "PlayerPrefs.txt");
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return s_values;
            }
        }

        /// <summary>
        /// Unlike Unity, which writes to disk only on Save or on quitting, every set here rewrites
        /// the whole file.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        /// <summary>Written on every change: the game may end by killing its own process.</summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values) sb.Append(pair.Key).Append('\t').Append(pair.Value).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            string v;
            float f;
            return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
        }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
