/*
 * Checks bit fields packed into an integer, each given a width and a bit offset. Writing a value
 * changes only its own bits, reading and comparing look only at them, and a bool writes 1.
 */
using Xunit;

public class PackedLayoutPositionTests
{
    [Fact]
    public void UshortFieldKeepsOtherBits()
    {
        var field = new PackedLayoutPosition_USHORT(3, 4);
        ushort pack = field.Set(0xFFFF, (ushort) 2);

        // Bits 4 to 6 of 0xFFFF are 111; writing 2 makes them 010, so the second nibble turns from
        // F to A.
        Assert.Equal((ushort) 0xFFAF, pack);
        Assert.Equal((ushort) 2, field.Get(pack));
        Assert.True(field.Compare(pack, field.Set(0, (ushort) 2)));
        Assert.Equal((ushort) 0x10, field.Set(0, true));
        // 8 needs four bits, more than the width of 3 allows.
        Assert.Throws<System.ArgumentOutOfRangeException>(() => field.Set(0, (ushort) 8));
    }

    [Fact]
    public void UintFieldKeepsBitsAboveSixteen()
    {
        var field = new PackedLayoutPosition_UINT(5, 20);
        uint pack = field.Set(0x0001FFFFu, 17u);

        // 17 is 10001, which written at bit 20 adds 0x01100000 to the untouched low bits.
        Assert.Equal(0x0111FFFFu, pack);
        Assert.Equal(17u, field.Get(pack));
        Assert.False(field.Compare(pack, field.Set(pack, 16u)));
        Assert.Equal(1u << 20, field.Set(0u, true));
    }
}
