// Stand-in for the Unity engine's Texture2D: keeps the encoded bytes it was made from, nothing decoded.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        /// <summary>Stand-in only: the file bytes the texture came from.</summary>
        public byte[] EncodedBytes { get; internal set; }

        internal Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
        }

        /// <summary>Keeps the bytes as the texture's image.</summary>
        public bool LoadImage(byte[] data)
        {
            EncodedBytes = data;
            return true;
        }

        /// <summary>The bytes the texture came from.</summary>
        public byte[] EncodeToPNG()
        {
            return EncodedBytes;
        }
    }
}
