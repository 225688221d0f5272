/*
 * Pairs one survey option with its checked flag; SurveyListV toggles Check and reads both values
 * when binding tiles and collecting the chosen options.
 */
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Tizen.TV.Service.SourceList;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SurveyListVItemData
    {
        public DataManagement.Survey Survey { get; set; }
        public bool Check { get; set; }

        public SurveyListVItemData(DataManagement.Survey survey, bool check)
        {
            Survey = survey;
            Check = check;
        }
    }
}
