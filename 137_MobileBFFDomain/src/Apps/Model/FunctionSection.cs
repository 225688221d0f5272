/*
 * Groups the function tiles shown under one titled section, tagged with the id of the app tile it
 * belongs to.
 */
using System.Collections.Generic;

namespace MobileBFF.Domain.Apps.Model
{
    public class FunctionSection
    {
        public string AppTileId { get; set; }
        public string SectionId { get; set; }
        public string SectionTitle { get; set; }
        public List<FunctionTile> FunctionTiles { get; set; }
    }
}
