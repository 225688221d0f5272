// Stand-in for the UI toolkit's extents (start, end, top, bottom), used for padding and margins.
namespace Tizen.NUI
{
    public class Extents : global::System.IDisposable
    {
        public Extents()
        {
        }

        /// <summary>Nothing native to free here.</summary>
        public void Dispose()
        {
        }

        public Extents(ushort start, ushort end, ushort top, ushort bottom)
        {
            Start = start;
            End = end;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>The same extent on all four sides.</summary>
        public static implicit operator Extents(ushort all) => new Extents(all, all, all, all);

        public ushort Start { get; set; }
        public ushort End { get; set; }
        public ushort Top { get; set; }
        public ushort Bottom { get; set; }

        public override bool Equals(object obj) => obj is Extents o && o.Start == Start && o.End == End && o.Top == Top && o.Bottom == Bottom;
        public override int GetHashCode() => (Start, End, Top, Bottom).GetHashCode();
        public override string ToString() => "(" + Start + ", " + End + ", " + Top + ", " + Bottom + ")";
    }
}
