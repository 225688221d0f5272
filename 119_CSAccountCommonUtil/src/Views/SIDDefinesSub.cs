/*
 * Picks subtitle strings from the text resources once, when the type initializes, based on
 * SSOUtil.IsScreenProductSupport(). A later change in that result does not update them, and
 * TVRegisterIcon is a fixed file name.
 */
using MyAccountTextResources.MyAccountTextResources;

namespace CSAccount.Common_Util.Views
{
	public class SIDDefinesSub
	{
		public SIDDefinesSub()
		{
		}

		public static readonly string BNRSubtitle = SSOUtil.IsScreenProductSupport () ? Resources.REP_DEVICE_SCREEN_SID_AUTOSETUP_CCDEC_BACKUP_DATA_QUAVILOR_CLOUD_ACCOUNT :
            Resources.TV_SID_ACCOUNT_CANOV_BACK_UP_SETUP_QUAVILOR_CLOUD_ACCOUNT;

        public static readonly string TVRegisterSubTitle = SSOUtil.IsScreenProductSupport () ? Resources.REP_DEVICE_SCREEN_SID_ACCOUNT_MIX_CCDEC_CAJUN_SELECT_TO_REGISTER_OR_VIEW_REG_INFO : 
            Resources.TV_SID_ACCOUNT_CANOV_SELECT_REGISTER_PRODUCT_INFO;

        public static readonly string TVRegisterIcon = "account_icon_serial.svg";
    }
}
