/*
 * Page data with a description per step and one button label.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.AmbientFTE.Data
{
    class FTEPageDataStepButton : FTEPageData
    {
        public List<string> Descriptions { get; set; }
        public string ButtonLabel { get; set; }
    }
}
