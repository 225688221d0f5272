/*
 * Holds three public static string fields, each set to a short tag.
 */
namespace RendaVan.STMapModel.MapBuilder.MapBuilderLib
{
    class STFMCoreDefinition
    {
        public static string CONNECT_DEVICE_ST = "st";
        public static string CONNECT_DEVICE_D2D = "d2d";
        public static string CONNECT_DEVICE_SELF = "self";
    }

}
