using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace WarfareFireAndIce.Util
{
    public static class Functions
    {
        /// <summary>
        /// Loads the PNG of that file name embedded in the plugin assembly into a sprite of its
        /// size; null when the assembly holds no such file.
        /// </summary>
        public static Sprite? loadSprite(string file)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string? resource = assembly.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith("." + file));
            if (resource == null) return null;
            using Stream stream = assembly.GetManifestResourceStream(resource)!;
            using MemoryStream bytes = new();
            stream.CopyTo(bytes);
            Texture2D texture = new(2, 2);
            if (!texture.LoadImage(bytes.ToArray())) return null;
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
    }
}
