namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The virtual remote's small type tables: the KPI steps it logs, where a pad sits (stored by
    /// value in db/functionosd/position), the guide shown with a pad, and the focus moves of a
    /// pad's buttons.
    /// </summary>
    internal class TypeDef
    {
        public enum KPIEvents
        {
            INIT,
            SHOW,
            REMOVE,
        }

        public enum Direction
        {
            None,
            Bottom,
        }

        public enum GuideType
        {
            NONE,
        }

        public enum Move
        {
            Left,
            Right,
            Up,
        }
    }

    /// <summary>
    /// The pad the remote shows: its view type and the layout (the launch type's name, e.g.
    /// "NUM_PIN"), set by the launch checks and read by every pad.
    /// </summary>
    internal class ViewTypes
    {
        public enum ViewType
        {
            E_VIEW_NONE,
            E_VIEW_NUMBER,
            E_VIEW_OPTION,
            E_VIEW_CHANNEL,
            E_VIEW_SETTING,
            E_VIEW_COLOR,
            E_VIEW_PLAYBACK,
            E_VIEW_SECRET,
        }

        public static ViewType viewType = ViewType.E_VIEW_NONE;

        public static string realPadType = null;
    }

    /// <summary>
    /// The launch request's fields (the app control's extra data under the same names; appID is
    /// the caller), and the previous request's.
    /// </summary>
    internal static class EntryParameters
    {
        public static string type;
        public static string appID;
        public static string cmd;
        public static string context;
        public static string force_exit;
        public static string launch_mode;
        public static string pretype;
        public static string tts;
        public static string preAppId;
        public static string preCmd;
        public static string preContext;
        public static string preType;
    }
}
