/*
 * Provides pixel constants, some of which OSDDefines copies into its own fields. They include
 * entry background widths with their minimums, and IME and top heights given as portrait and
 * landscape pairs. T12 is read from the FLUX component constants, and instances hold no state.
 */
namespace CSAccount.Common_Util.Views
{
    public class OSDDefinesSub
    {
		public OSDDefinesSub()
		{
		}

		public static readonly int IME_ENTRY_W = 166;
        public static readonly int ENTRY_INPUTFIELD_W_PASSWD = 117;
        public static readonly int ENTRY_INPUTFIELD_W_NORMAL_P = 119;
        public static readonly int ENTRY_COUNT_W = 13;
        public static readonly int EntryBgLPLayout_W = 44;
        public static readonly int EntryBgLPLayout_W_MIN = 14;
        public static readonly int EntryBgRPLayout_W = 9;
        public static readonly int EntryBgRPLayout_W_MIN = 5;
        public static readonly int IMEHEIGHT_PORTRAIT = 82;
        public static readonly int IMEHEIGHT_LANDSCAPE = 54;
        public static readonly int TOP_H_LANDSCAPE = 13;
        public static readonly int TOP_H_PORTRAIT = 30;
        public static readonly int T12 = Tizen.TV.FLUX.Component.Constant.T12;
    }
}
