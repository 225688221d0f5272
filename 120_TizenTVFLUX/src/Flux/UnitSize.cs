namespace Tizen.TV.FLUX
{
    /// <summary>
    /// A size in FLUX units. The window is 240 units wide (135 high on a 16:9 panel); one unit is
    /// the window width / 240 in pixels (8 px on a 1920 px window), see <see cref="DisplayMetrics"/>.
    /// </summary>
    public partial class UnitSize
    {
        public UnitSize()
        {
        }

        public UnitSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public override bool Equals(object obj) => obj is UnitSize other && other.Width == Width && other.Height == Height;

        public override int GetHashCode() => (Width, Height).GetHashCode();

        public override string ToString() => Width + "x" + Height;
    }
}
