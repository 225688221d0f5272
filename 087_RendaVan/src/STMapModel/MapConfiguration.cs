/*
 * Holds a static unit size defaulting to 48 and a factory returning a new MapBuilderAdapter.
 */
using RendaVan.STMapModel.MapBuilder.MapBuilderLib;

namespace RendaVan.STMapModel
{
    class MapConfiguration
    {
        public static int UnitSize { get; set; } = 48;

        public static MapBuilder.IMapBuilder CreateMapBuilder()
        {
            return new MapBuilderAdapter();
        }
    }
}
