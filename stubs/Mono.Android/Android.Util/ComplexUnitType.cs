// Plain stand-in for Mono.Android's Android.Util.ComplexUnitType (no Android): units of a dimension.
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }
}
