using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>The divider an NList puts between two groups: a FLUX divider with its colour chips and padding.</summary>
    public class Divider : Tizen.TV.FLUX.Component.Divider
    {
        public Divider(string preset) : base(preset)
        {
        }

        public string MainColorChip { get; set; }

        public string SubColorChip { get; set; }

        /// <summary>Space around the line, in units.</summary>
        public Extents UnitPadding { get; set; } = new Extents(0, 0, 0, 0);
    }
}
