// Stand-in for Unity (UnityEngine): Resources, read from the Resources folder that ships with the
// main code (src/Resources, copied beside the built assemblies). A prefab is a text file
// "<path>.prefab" naming one component type a line; a texture is an image file of that path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>A prefab gives a template outside the scene, which Instantiate copies into it.</summary>
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object found;
            if (loaded.TryGetValue(key, out found)) return found;
            string file = Path.Combine(Folder, path);
            if (type == typeof(GameObject) && File.Exists(file + ".prefab"))
            {
                GameObject template = new GameObject(Path.GetFileName(path), false);
                foreach (string line in File.ReadAllLines(file + ".prefab"))
                {
                    if (line.Trim() != "") template.AddComponent(ComponentType(line.Trim()));
                }
                found = template;
            }
            if (type == typeof(Texture) && Directory.Exists(Path.GetDirectoryName(file)))
            {
                foreach (string image in Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(image) == Path.GetFileName(file) && !image.EndsWith(".prefab"))
                    {
                        found = new Texture();
                        found.name = Path.GetFileName(path);
                    }
                }
            }
            if (found != null) loaded[key] = found;
            return found;
        }

        static Type ComponentType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in assembly.GetExportedTypes())
                {
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return t;
                }
            }
            throw new InvalidOperationException("No component type " + name);
        }

        /// <summary>
        /// Unlike Unity's Instantiate, which copies the whole object with its children and the
        /// field values of its components, this copy takes only the local position, rotation and
        /// scale and adds one fresh component of each type found, so children and field values are
        /// not carried over.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (copy.GetComponent(c.GetType()) == null) copy.AddComponent(c.GetType());
            }
            return copy;
        }
    }
}
