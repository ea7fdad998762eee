/// <summary>
/// A pair of floats set in the inspector, such as a minimum and a maximum.
/// </summary>
[System.Serializable]
public class FloatPair
{
    public float Left;
    public float Right;

    public FloatPair(float _left, float _right)
    {
        Left = _left;
        Right = _right;
    }
}
