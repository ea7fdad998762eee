// Stand-in for the Unity engine's Texture2D: keeps the encoded bytes it was made from, nothing decoded.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        /// <summary>Stand-in only: the file bytes the texture came from.</summary>
        public byte[] EncodedBytes { get; internal set; }
    }
}
