// Stand-in for the UI toolkit's RGBA colour (components 0..1), with the named colours callers use.
using System.Globalization;

namespace Tizen.NUI
{
    public class Color : global::System.IDisposable
    {
        /// <summary>
        /// This does nothing, unlike the toolkit's Color, which releases its native object. Here
        /// the colour holds only four managed floats and can still be read after Dispose.
        /// </summary>
        public void Dispose()
        {
        }

        public Color()
        {
        }

        public Color(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(float[] array) : this(array[0], array[1], array[2], array[3])
        {
        }

        public Color(Color other) : this(other.R, other.G, other.B, other.A)
        {
        }

        /// <summary>Whether the other colour has the same components.</summary>
        public bool EqualTo(Color other) => other != null && R == other.R && G == other.G && B == other.B && A == other.A;

        /// <summary>A colour from "#RRGGBB" or "#RRGGBBAA" (anything else: transparent black).</summary>
        public Color(string hex)
        {
            var h = (hex ?? "").TrimStart('#');
            if ((h.Length == 6 || h.Length == 8) && uint.TryParse(h, global::System.Globalization.NumberStyles.HexNumber, null, out uint v))
            {
                if (h.Length == 6)
                {
                    v = (v << 8) | 0xFF;
                }
                R = ((v >> 24) & 0xFF) / 255f;
                G = ((v >> 16) & 0xFF) / 255f;
                B = ((v >> 8) & 0xFF) / 255f;
                A = (v & 0xFF) / 255f;
            }
        }

        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }

        public static Color Black => new Color(0, 0, 0, 1);
        public static Color White => new Color(1, 1, 1, 1);
        public static Color Red => new Color(1, 0, 0, 1);
        public static Color Green => new Color(0, 1, 0, 1);
        public static Color Blue => new Color(0, 0, 1, 1);
        public static Color Yellow => new Color(1, 1, 0, 1);
        public static Color Magenta => new Color(1, 0, 1, 1);
        public static Color Cyan => new Color(0, 1, 1, 1);
        public static Color Transparent => new Color(0, 0, 0, 0);

        public override bool Equals(object obj) => obj is Color o && o.R == R && o.G == G && o.B == B && o.A == A;
        public override int GetHashCode() => (R, G, B, A).GetHashCode();

        /// <summary>The name of a named colour, else rgba(r,g,b,a) with components 0..1.</summary>
        public override string ToString()
        {
            if (A == 0 && R == 0 && G == 0 && B == 0)
            {
                return "transparent";
            }
            if (A == 1 && R == 0 && G == 0 && B == 0)
            {
                return "black";
            }
            if (A == 1 && R == 1 && G == 1 && B == 1)
            {
                return "white";
            }
            return string.Format(CultureInfo.InvariantCulture, "rgba({0:0.###},{1:0.###},{2:0.###},{3:0.###})", R, G, B, A);
        }
    }
}
