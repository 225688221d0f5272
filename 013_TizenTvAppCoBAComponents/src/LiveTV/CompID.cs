/*
 * Shared class ids of Live TV components and keys used for preview data.
 */
namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class CompID
    {
        public const string WEBAPP_LAYER_CLASS_ID = "d/webapp.layer";
        public const string PIG_LAYER_CLASS_ID = "s/livetv.pig_layer";
    }

    public static class PDBKey
    {
        public const string PREVIEW_DB_KEY_TVPLUS = "tvplus";
        public const string PREVIEW_DB_LYNC_CLOUD = "9xSbkdoT4B";
    }
}
