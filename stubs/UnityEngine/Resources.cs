// Stands in for UnityEngine.Resources and TextAsset: assets registered by the host, and text files beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            registered.TryGetValue(path, out asset);
            return asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // A registered asset is returned whatever its type, unlike Unity, which returns only
            // an asset of the given type.
            Object asset = Load(path);
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (asset == null && systemTypeInstance == typeof(TextAsset) && File.Exists(file))
            {
                asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return asset;
        }

        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            return Load(assetPath);
        }
    }
}
