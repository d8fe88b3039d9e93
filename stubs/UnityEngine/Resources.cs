// Stand-in for UnityEngine.Resources and TextAsset (Unity 4 API): text assets are the files under Resources/;
// assets the host registered come back as they are; other art is a blank placeholder made on demand.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0]) { }

        internal TextAsset(byte[] data) { this.data = data; }

        public string text
        {
            get { return Encoding.UTF8.GetString(this.data).TrimStart('\uFEFF'); }
        }

        public override string ToString() { return this.text; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object registered = Engine.FindResource(path);
            if (registered != null)
            {
                return systemTypeInstance.IsInstanceOfType(registered) ? registered : null;
            }
            // When the requested type is Object or TextAsset, any matching file under Resources
            // comes back as a TextAsset whatever its extension or contents, whereas Unity would
            // load an image or model at that path as its own asset type.
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset text = LoadText(path);
                if (text != null)
                {
                    return text;
                }
            }
            Object placeholder = Placeholders.Make(systemTypeInstance, path);
            if (placeholder != null)
            {
                placeholder.name = Path.GetFileName(path);
            }
            return placeholder;
        }

        static TextAsset LoadText(string path)
        {
            string folder = Engine.ResourcesFolder;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length && folder != null; i++)
            {
                string match = null;
                string[] entries = !Directory.Exists(folder) ? new string[0]
                    : i < parts.Length - 1 ? Directory.GetDirectories(folder) : Directory.GetFiles(folder);
                foreach (string candidate in entries)
                {
                    string name = i < parts.Length - 1 ? Path.GetFileName(candidate) : Path.GetFileNameWithoutExtension(candidate);
                    if (string.Equals(name, parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        match = candidate;
                        break;
                    }
                }
                folder = match;
            }
            if (folder == null)
            {
                return null;
            }
            TextAsset asset = new TextAsset(File.ReadAllBytes(folder));
            asset.name = parts[parts.Length - 1];
            return asset;
        }
    }
}
