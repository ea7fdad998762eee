/*
 * Kinds of stored file: none or a picture.
 */
namespace Mimenia.SDK.Networking
{
    public enum FileType
    {
        NONE,
        PICTURE
    }
}
