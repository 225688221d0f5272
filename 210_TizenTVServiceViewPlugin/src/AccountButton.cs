/*
 * Provides the header's account button, whose tooltip and icon follow the current SSO sign-in
 * state. The constructor starts with the generic account icon and a sign-in tooltip. Each
 * UpdateText call re-reads the login ID and image path from the SSOUtil instance and switches
 * between the tinted icon and a larger profile picture drawn on the button's background plate.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Text.PConScreen;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Window;

namespace Tizen.TV.Service.ViewPlugin
{
    class AccountButton : HeaderButton
    {
        SSOUtil ssoutil = new SSOUtil();
        ExcuteFuntion SelectFunction = null;
        public AccountButton(ExcuteFuntion OnSelect)
            : base("AccountButton", ResourceUtility.GetCommonResourcePath("i_icon_function_account", ResourceUtility.ResourceSizes.FHD))
        {
            // The sign-in text stays as the tooltip until UpdateLoginID finds a login ID.
            CreateTooltip(Resources.COM_TV_SID_SIGN_IN, true);

            SelectFunction = OnSelect;
            SetExcuteFunction(OnSelect);

            UpdateLayout();
        }

        void ClickButton()
        {
            FSLogger.Info("[jdoe]return key pressed");
            PconTvKPIManager.Instance.CollectKPILogEV002("SSOApp");
            if (!SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
                TermsUtil.ShowTermsAndCondition();
            else
                AppControlUtil.LaunchSSOApp();
        }

        public override void UpdateText()
        {
            UpdateLoginID();
            Update();
        }

        /// <summary>
        /// With no login ID, the background image is cleared and the 6x6 tinted account icon is
        /// restored. With an ID, the icon is emptied and the background shows the profile image at
        /// 9x9 without tint, or the generic account icon when the image path is empty.
        /// </summary>
        public void UpdateLoginID()
        {
            string loginID = ssoutil.GetLoginID();

            if (string.IsNullOrEmpty(loginID))
            { // no SSO ID
                tooltip.Label = Resources.COM_TV_SID_SIGN_IN;
                var bg = GetElement("Background") as FLUX.Component.UIPlate;
                if (bg != null)
                {
                    bg.PlaneImageResourceURL = null;
                }
                IconResourceURL = ResourceUtility.GetCommonResourcePath("i_icon_function_account", ResourceUtility.ResourceSizes.FHD);
                IconSize = new FLUX.UnitSize(6, 6);
                UseOverlayColor = true;
            }
            else
            {
                string imagePath = ssoutil.GetLoginImagePath();
                FSLogger.Info("[jdoe] sso id" + loginID + ", image path " + imagePath);
                tooltip.Label = loginID;
                // The picture comes from the background plate below, not from the icon.
                IconResourceURL = "";
                var bg = GetElement("Background") as FLUX.Component.UIPlate;
                if (bg != null)
                {
                    bg.PlaneImageResourceURL = global::System.String.IsNullOrEmpty(imagePath) ? ResourceUtility.GetCommonResourcePath("i_icon_function_account", ResourceUtility.ResourceSizes.FHD) : imagePath;
                }
                IconSize = new FLUX.UnitSize(9, 9);
                UseOverlayColor = false;
            }

            // Runs after either branch, so the changed icon size and images are laid out together.
            UpdateLayout();
        }

    }
}
