/*
 * Page data that adds one description text to the title and pictures.
 */
namespace Com.Quavilor.TV.AmbientFTE.Data
{
    class FTEPageDataCommon : FTEPageData
    {
        public string Description { get; set; }
    }
}
