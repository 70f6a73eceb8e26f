// Stand-in for Unity's Resources: reads the Resources folder beside the program. A GameObject is
// built from a view file (<path>.json): {"name", "active", "components": {type: {field: value}},
// "children": [...]}. A field that holds an object names a GameObject of the same tree, or else
// another view file. Sprites, clips and text are read from files of that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object obj;
            if (cache.TryGetValue(key, out obj))
            {
                return obj;
            }
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(root, path)), Path.GetFileName(path) + ".*")
                    .FirstOrDefault(f => Fits(f, type))
                : null;
            if (file == null)
            {
                return null;
            }
            obj = FromFile(file, type);
            cache[key] = obj;
            return obj;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(root, path);
            if (!Directory.Exists(dir))
            {
                return new T[0];
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Where(f => Fits(f, typeof(T)))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)Load(Path.GetRelativePath(root, Path.ChangeExtension(f, null)), typeof(T)))
                .ToArray();
        }

        public static void UnloadUnusedAssets()
        {
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            var obj = (Object)Activator.CreateInstance(type);
            obj.name = Path.GetFileNameWithoutExtension(path);
            return obj;
        }

        private static bool Fits(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (type == typeof(GameObject))
            {
                return ext == ".json";
            }
            if (type == typeof(TextAsset))
            {
                return ext == ".json" || ext == ".txt";
            }
            if (type == typeof(AudioClip))
            {
                return ext == ".wav" || ext == ".ogg" || ext == ".mp3";
            }
            return ext == ".png" || ext == ".jpg";
        }

        private static Object FromFile(string file, Type type)
        {
            if (type == typeof(GameObject))
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    return Serializer.BuildTree(doc.RootElement);
                }
            }
            var obj = (Object)Activator.CreateInstance(type);
            obj.name = Path.GetFileNameWithoutExtension(file);
            if (obj is TextAsset)
            {
                ((TextAsset)obj).text = File.ReadAllText(file);
            }
            return obj;
        }
    }
}
