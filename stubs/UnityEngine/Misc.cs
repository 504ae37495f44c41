// Stand-in for the Unity engine's attributes, Debug (to standard error), Application, Input, PlayerPrefs, layers and render components that only hold values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates engine attributes, logging, input, screen, preferences, layers and render
    /// components with plain fields. PlayerPrefs loads its text file into a dictionary on first use
    /// and rewrites the file after each change.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
        /// <summary>
        /// Draws nothing here, while Unity draws the line in the Scene view for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            Func<float, int> b = f => Mathf.RoundToInt(Mathf.Clamp01(f) * 255f);
            return $"{b(color.r):X2}{b(color.g):X2}{b(color.b):X2}";
        }
    }

    /// <summary>
    /// Only prints a line to standard output, where Unity vibrates the device.
    /// </summary>
    public static class Handheld { public static void Vibrate() { Console.WriteLine("[device] vibrate"); } }

    public enum KeyCode { UpArrow = 273, DownArrow, RightArrow, LeftArrow, KeypadMinus = 269, KeypadPlus = 270 }

    public static class Input
    {
        public static bool multiTouchEnabled = true;
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports the real keyboard state.
        /// </summary>
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable values here, where Unity gives the real screen size through read-only
        /// properties.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    // PlayerPrefs kept in a text file: one "key<tab>value" line per key, tabs, newlines and backslashes escaped.
    public static class PlayerPrefs
    {
        static string _path;
        static Dictionary<string, string> _values;

        public static string FilePath
        {
            get { return _path ?? (_path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hole-game", "playerprefs.txt")); }
            set { _path = value; _values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) _values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return _values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s) { return System.Text.RegularExpressions.Regex.Unescape(s); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }

        /// <summary>
        /// Each set rewrites the file at once, whereas Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        static string Get(string key) { return Values.TryGetValue(key, out var v) ? v : null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(Get(key), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue; }
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static readonly string[] _table = new string[32];
        public int value;

        static LayerMask() { _names.CopyTo(_table, 0); }
        /// <summary>
        /// Unity has no such method; its layer names come from the project settings.
        /// </summary>
        public static void SetLayerName(int layer, string name) { _table[layer] = name; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(_table, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }

        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public class Sprite : Object { }
    public class Texture : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        /// <summary>
        /// Only "_Color" is kept here, while Unity stores any named color property on the material.
        /// </summary>
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color value) { values[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool _instanced;
        MaterialPropertyBlock _block;

        // Like Unity, reading material(s) gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                if (!_instanced) { sharedMaterials = sharedMaterials.Select(m => m == null ? null : Instantiate(m)).ToArray(); _instanced = true; }
                return sharedMaterials;
            }
            set { sharedMaterials = value; _instanced = true; }
        }

        public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { materials = new[] { value }; } }
        public void SetPropertyBlock(MaterialPropertyBlock block) { _block = block; }
        public void GetPropertyBlock(MaterialPropertyBlock block) { if (_block != null) foreach (var kv in _block.values) block.values[kv.Key] = kv.Value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Viewport coordinates: (0,0) bottom left, (1,1) top right, z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(0.5f + p.x / (h * aspect) / 2f, 0.5f + p.y / h / 2f, p.z);
        }
    }

    public class Light : Behaviour
    {
        public float range = 10f;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool _playing;
        Transform _simulationSpace;
        public bool isPlaying { get { return _playing; } }
        /// <summary>
        /// Only flips the flag; unlike Unity, no particles are emitted or simulated.
        /// </summary>
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
        public MainModule main { get { return new MainModule { system = this }; } }

        public struct MainModule
        {
            internal ParticleSystem system;
            public Transform customSimulationSpace { get { return system._simulationSpace; } set { system._simulationSpace = value; } }
        }
    }
}
