/// <summary>
/// Describes one bit field inside a 32-bit pack. maxValue is 2^size - 1, and the mask is size ones
/// shifted to the offset. Set rejects values above maxValue, clears the field and ORs in the
/// shifted value. Get masks and shifts back, and Compare checks one field of two packs. For size 3
/// and offset 4, the mask is 0x70.
/// </summary>
public struct PackedLayoutPosition_UINT
{
    readonly int maxValue;
    readonly byte bitOffset;
    readonly uint maskSelect;

    public PackedLayoutPosition_UINT(byte _bitSize, byte _bitOffset)
    {
        maxValue = (1 << _bitSize) - 1;
        bitOffset = _bitOffset;
        maskSelect = ~(uint.MaxValue << _bitSize) << bitOffset;
    }

    /// <summary>
    /// Clears the field and writes the new value; all 32 bits of the pack are kept.
    /// </summary>
    public uint Set(uint _pack, uint _value)
    {
        if (_value > maxValue)
            throw new System.ArgumentOutOfRangeException("_value", "Maximum value is " + maxValue);
        return (_pack & ~maskSelect) | (_value << bitOffset);
    }

    public uint Set(uint _pack, bool _value)
    {
        return Set(_pack, (uint)(_value ? 1 : 0));
    }

    public uint Get(uint _pack)
    {
        return (_pack & maskSelect) >> bitOffset;
    }

    public bool Compare(uint _pack1, uint _pack2)
    {
        return Get(_pack1) == Get(_pack2);
    }
}
