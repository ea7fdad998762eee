/*
 * Describes one stored file, fileName under path. The loaded property tells whether it exists on
 * disk, the as-properties read it as text or texture and write it back, and Clear deletes it.
 * Create is the only place that sets path; Serialize and Deserialize keep name, file name, url and
 * type, so a deserialized file keeps whatever path it already had.
 */
using System.IO;
using UnityEngine;

namespace Mimenia.SDK.Networking
{
    /// <summary>
    /// A file from the server kept under the data path; loaded once it is stored there.
    /// </summary>
    public class LoadedFile : ScriptableObject
    {
        public string fileName;
        public string url;
        public FileType type;
        public bool fileActual = true;

        private string path;

        public static LoadedFile Create(string name, string path, FileType type)
        {
            LoadedFile file = CreateInstance<LoadedFile>();
            file.name = name;
            file.fileName = name;
            file.path = path;
            file.type = type;
            return file;
        }

        private string FullPath
        {
            get { return Path.Combine(path, fileName); }
        }

        public bool loaded
        {
            get { return !string.IsNullOrEmpty(fileName) && File.Exists(FullPath); }
        }

        public string asString
        {
            get { return loaded ? File.ReadAllText(FullPath) : null; }
            // Text is written as UTF-8 bytes through Store.
            set { Store(System.Text.Encoding.UTF8.GetBytes(value)); }
        }

        public Texture2D asTexture
        {
            get
            {
                if (!loaded)
                    return null;
                // Each read makes a new texture; LoadImage replaces the 2×2 size with the image's
                // own.
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(FullPath));
                return texture;
            }
            set { Store(value.EncodeToPNG()); }
        }

        private void Store(byte[] _bytes)
        {
            // Creating a directory that already exists does nothing, so every store can call it.
            Directory.CreateDirectory(path);
            File.WriteAllBytes(FullPath, _bytes);
        }

        /// <summary>
        /// Deletes the stored copy.
        /// </summary>
        public void Clear()
        {
            if (loaded)
                File.Delete(FullPath);
        }

        public JsonObject Serialize()
        {
            return new JsonObject
            {
                {"n", name},
                {"f", fileName},
                {"u", url},
                {"t", (int) type}
            };
        }

        public void Deserialize(JsonObject _data)
        {
            name = _data.Get("n", string.Empty);
            // The name is read first so that a missing "f" falls back to it.
            fileName = _data.Get("f", name);
            url = _data.Get<string>("u");
            type = _data.Get("t", FileType.NONE);
        }
    }
}
