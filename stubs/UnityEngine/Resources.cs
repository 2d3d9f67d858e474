// Stands in for UnityEngine.Resources: assets are files under Host.ResourcesFolder, paths matched without regard to
// case and given without extension. A .png/.jpg is a Texture2D or a Sprite, a .bytes/.txt file a TextAsset; a
// folder loaded whole (a sprite sheet) gives one Sprite per image in it, named after the file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        private static readonly string[] textExtensions = { ".bytes", ".txt" };

        public static Object Load(string path)
        {
            string[] parts = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            string folder = FindFolder(parts, parts.Length - 1);
            if (folder == null)
            {
                return null;
            }
            foreach (string file in SortedFiles(folder))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase))
                {
                    Object asset = LoadFile(file, typeof(Object));
                    if (asset != null)
                    {
                        return asset;
                    }
                }
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return (T[])LoadAll(path, typeof(T));
        }

        private static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string[] parts = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            string folder = FindFolder(parts, parts.Length);
            var assets = new List<Object>();
            if (folder != null)
            {
                foreach (string file in SortedFiles(folder))
                {
                    // With no type asked, images come back only as Sprites and text files are left
                    // out, whereas Unity's LoadAll returns every asset found, textures and text
                    // assets included.
                    Object asset = LoadFile(file, systemTypeInstance == typeof(Object) ? typeof(Sprite) : systemTypeInstance);
                    if (asset != null)
                    {
                        assets.Add(asset);
                    }
                }
            }
            Object[] result = (Object[])Array.CreateInstance(systemTypeInstance, assets.Count);
            assets.CopyTo(result);
            return result;
        }

        /// <summary>
        /// Does nothing here; Unity's unloads unreferenced assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        /// <summary>
        /// Only fonts are made, named after the file; any other type gives null, where Unity
        /// returns its built-in meshes, materials and the like.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            return type == typeof(Font) ? new Font(Path.GetFileNameWithoutExtension(path)) : null;
        }

        private static string[] SortedFiles(string folder)
        {
            string[] files = Directory.GetFiles(folder);
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            return files;
        }

        private static string FindFolder(string[] parts, int count)
        {
            string folder = Host.ResourcesFolder;
            for (int i = 0; i < count && folder != null; i++)
            {
                string next = null;
                if (Directory.Exists(folder))
                {
                    foreach (string dir in Directory.GetDirectories(folder))
                    {
                        if (string.Equals(Path.GetFileName(dir), parts[i], StringComparison.OrdinalIgnoreCase))
                        {
                            next = dir;
                            break;
                        }
                    }
                }
                folder = next;
            }
            return folder != null && Directory.Exists(folder) ? folder : null;
        }

        // Loads one file as the asked type (Object: what the file is), or null when the file is not of that kind.
        private static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (Array.IndexOf(imageExtensions, ext) >= 0)
            {
                bool sprite = type == typeof(Sprite);
                if (!sprite && !type.IsAssignableFrom(typeof(Texture2D)))
                {
                    return null;
                }
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(file));
                texture.name = name;
                if (!sprite)
                {
                    return texture;
                }
                // Every sprite covers the whole image with a centred pivot and 100 pixels per
                // unit, where Unity takes these from the texture's import settings.
                Sprite result = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                result.name = name;
                return result;
            }
            if (Array.IndexOf(textExtensions, ext) >= 0 && type.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = name;
                return asset;
            }
            return null;
        }
    }
}
