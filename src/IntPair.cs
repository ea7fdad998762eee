/// <summary>
/// A pair of whole numbers set in the inspector, such as a minimum and a maximum.
/// </summary>
[System.Serializable]
public class IntPair
{
    public int Left;
    public int Right;
}
