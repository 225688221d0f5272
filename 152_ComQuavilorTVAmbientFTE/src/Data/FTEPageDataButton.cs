/*
 * Page data that adds a button label to a title, pictures and description.
 */
namespace Com.Quavilor.TV.AmbientFTE.Data
{
    class FTEPageDataButton : FTEPageDataCommon
    {
        public string ButtonLabel { get; set; }
    }
}
