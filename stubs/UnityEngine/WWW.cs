// Stand-in for UnityEngine.WWW: reads local file URLs at once; textures take their size from the PNG header.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private const string FileScheme = "file://";

        public WWW(string url)
        {
            string path = url ?? "";
            if (path.StartsWith(FileScheme, StringComparison.OrdinalIgnoreCase))
                path = path.Substring(FileScheme.Length);
            else if (path.Contains("://"))
            {
                // Any non-file scheme fails here, unlike Unity's WWW, which fetches it over the
                // network.
                error = "Unsupported URL (no network here): " + url;
                return;
            }
            if (File.Exists(path))
                bytes = File.ReadAllBytes(path);
            else
                error = "Couldn't open file " + path;
        }

        /// <summary>
        /// Fixed true; in Unity it stays false until the download ends.
        /// </summary>
        public bool isDone => true;
        public string error { get; }
        byte[] bytes;

        public Texture2D textureNonReadable => MakeTexture();

        private Texture2D MakeTexture()
        {
            if (bytes == null)
                return null;
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            bool isPng = bytes.Length >= 24;
            for (int i = 0; isPng && i < png.Length; i++)
                isPng = bytes[i] == png[i];
            if (!isPng)
                return new Texture2D(8, 8);
            return new Texture2D(ReadInt32BigEndian(16), ReadInt32BigEndian(20));
        }

        private int ReadInt32BigEndian(int offset) =>
            (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];

        public void Dispose() { bytes = null; }
    }
}
