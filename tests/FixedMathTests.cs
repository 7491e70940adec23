using Lockstep;
using Xunit;

public class FixedMathTests
{
    [Fact]
    public void RoundingFollowsTheTenBitScale()
    {
        Assert.Equal(1, FixedMath.RoundToInt(1535));
        Assert.Equal(2, FixedMath.RoundToInt(1536));
        Assert.Equal(-1, FixedMath.ToInt(-1));
        Assert.Equal(2, FixedMath.CeilToInt(1025));
        Assert.Equal(-1536, FixedMath.Mul(FixedMath.Create(-3), FixedMath.Half));
    }

    [Theory]
    [InlineData(0, 0, 1024)]
    [InlineData(1608, 1024, 0)]
    [InlineData(2145, 887, -512)]
    [InlineData(-643, -601, 828)]
    [InlineData(6434 + 3217, 0, -1024)]
    public void SinAndCosKeepTheirSignAllRoundTheCircle(long rad, long sin, long cos)
    {
        Assert.InRange(FixedMath.Trig.Sin(rad), sin - 1, sin + 1);
        Assert.InRange(FixedMath.Trig.Cos(rad), cos - 1, cos + 1);
    }

    [Fact]
    public void AnglesConvertBothWays()
    {
        Assert.InRange(FixedMath.Trig.Deg2Rad(FixedMath.Create(90)), 1607, 1609);
        Assert.InRange(FixedMath.Trig.Arcsin(512), 535, 537);
        Assert.InRange(FixedMath.Trig.Arcsin(-1024), -1609, -1607);
    }
}
