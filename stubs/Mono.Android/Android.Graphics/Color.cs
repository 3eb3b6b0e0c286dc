// Plain stand-in for Mono.Android's Android.Graphics.Color (no Android): an ARGB colour.
namespace Android.Graphics
{
    public readonly struct Color
    {
        public Color (int argb) => Argb = argb;

        public Color (byte r, byte g, byte b, byte a) => Argb = a << 24 | r << 16 | g << 8 | b;

        public int Argb { get; }

        public static Color Transparent => new (0);

        public override string ToString () => $"#{Argb:X8}";
    }
}
