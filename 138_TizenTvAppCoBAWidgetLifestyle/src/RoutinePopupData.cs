/*
 * Carries what one routine popup shows: a title, a button label, the TTSText and the Routine it
 * concerns. The constructor fills all four, and each stays publicly settable afterwards.
 */
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    /// <summary>
    /// information of  routine popup message
    /// </summary>
    internal class RoutinePopupData
    {
        public RoutinePopupData(string title, string buttonLabel, string tTSText, Routine routine)
        {
            Title = title;
            ButtonLabel = buttonLabel;
            TTSText = tTSText;
            Routine = routine;
        }

        public string Title
        {
            get;set;
        }

        public string ButtonLabel
        {
            get;set;
        }

        public string TTSText
        {
            get;set;
        }

        public Routine Routine
        {
            get; set;
        }
    }
}
