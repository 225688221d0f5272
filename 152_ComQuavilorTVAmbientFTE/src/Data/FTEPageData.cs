/*
 * Data for one page: a title and a list of picture URLs.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.AmbientFTE.Data
{
    class FTEPageData
    {
        public string Title { get; set; }
        public List<string> PicturesURL { get; set; }
    }
}
