/// <summary>
/// Shared UI materials.
/// </summary>
public enum MaterialType
{
    UINormal,
    Grayscale
}
