/// <summary>
/// Describes one bit field inside a 16-bit pack, with results cast back to ushort. Set rejects
/// values above 2^size - 1, clears the masked bits and ORs in the shifted value; Get masks and
/// shifts back. For size 3 and offset 4, the mask is 0x0070, so Set(0xFFFF, 5) gives 0xFFDF.
/// </summary>
public struct PackedLayoutPosition_USHORT
{
    readonly int maxValue;
    readonly byte bitOffset;
    readonly ushort maskSelect;

    public PackedLayoutPosition_USHORT(byte _bitSize, byte _bitOffset)
    {
        maxValue = (1 << _bitSize) - 1;
        bitOffset = _bitOffset;
        maskSelect = (ushort) (~(ushort.MaxValue << _bitSize) << bitOffset);
    }

    public ushort Set(ushort _pack, ushort _value)
    {
        if (_value > maxValue)
            throw new System.ArgumentOutOfRangeException("_value", "Maximum value is " + maxValue);
        return (ushort) ((_pack & ~maskSelect) | (_value << bitOffset));
    }

    public ushort Set(ushort _pack, bool _value)
    {
        return Set(_pack, (ushort) (_value ? 1 : 0));
    }

    public ushort Get(ushort _pack)
    {
        return (ushort) ((_pack & maskSelect) >> bitOffset);
    }

    public bool Compare(ushort _pack1, ushort _pack2)
    {
        return Get(_pack1) == Get(_pack2);
    }
}
