// Stand-in for the Unity engine's value types, maths, logging and the few components the plugin
// names (Sprite, Texture2D, SpriteRenderer, Animator). No rendering: a texture only knows its size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new(0, 0, 0);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new(0, 0, 0, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        /// <summary>
        /// Math.Clamp throws when min exceeds max, whereas Unity's Mathf.Clamp returns a value
        /// without throwing.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        private static readonly System.Random Source = new();

        /// <summary>Integer range: max is excluded, as in the engine.</summary>
        public static int Range(int min, int max) => min >= max ? min : Source.Next(min, max);

        /// <summary>
        /// The float max is never returned here, while Unity's float Range includes both ends.
        /// </summary>
        public static float Range(float min, float max) => min + (float)Source.NextDouble() * (max - min);
    }

    /// <summary>The engine's log: written to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public static class ImageConversion
    {
        /// <summary>Reads a PNG's size from its header; no pixels are decoded.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            // Any image that is not a PNG gives false here, though Unity's LoadImage also reads
            // JPG.
            if (data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(signature)) return false;
            tex.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            tex.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; } = null!;
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is dropped here; a Unity sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture, rect = rect };
    }

    public class SpriteRenderer : Component
    {
        public Sprite? sprite;
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string[]> contents = new();
        private readonly Dictionary<string, GameObject> loaded = new();

        /// <summary>
        /// The placeholder bundle: a text file, one prefab a line, the prefab's name followed by the
        /// names of the game components it carries.
        /// </summary>
        public static AssetBundle LoadFromStream(System.IO.Stream stream)
        {
            AssetBundle bundle = new();
            using System.IO.StreamReader reader = new(stream);
            while (reader.ReadLine() is { } line)
            {
                string[] words = line.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && !words[0].StartsWith('#')) bundle.contents[words[0]] = words[1..];
            }
            return bundle;
        }

        /// <summary>The same prefab object each time; null for a name the bundle does not hold.</summary>
        public T? LoadAsset<T>(string name) where T : Object
        {
            if (!loaded.TryGetValue(name, out GameObject? prefab))
            {
                if (!contents.TryGetValue(name, out string[]? componentNames)) return null;
                prefab = new GameObject(name);
                foreach (string componentName in componentNames)
                    prefab.AddComponent(FindType(componentName));
                loaded[name] = prefab;
            }
            // Only GameObjects come back: asking for any other asset type gives null here, whereas
            // Unity also loads textures, sprites and other assets.
            return prefab as T;
        }

        private static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (assembly.GetType(name) is { } type && type.IsSubclassOf(typeof(Component))) return type;
            throw new InvalidOperationException($"No component type {name} for the asset bundle");
        }
    }
}
