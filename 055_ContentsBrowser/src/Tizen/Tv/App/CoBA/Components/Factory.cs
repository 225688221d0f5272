/*
 * Registers the layer and media-option components with the component version manager. Registration
 * is gated first on the layout class from CBConfig and then on the firmware's InfoLink version
 * string. When it proceeds, it also starts a background pass that reads a fixed set of Vconf keys,
 * and it loads two resource assemblies into the default load context. Two instance flags make each
 * of those steps skip repeats once it has completed on this Factory instance. A failed attempt
 * leaves its flag false, so a later GetComponents call tries again.
 */
using System;
using System.Globalization;
using System.Runtime.Loader;
using ContentsBrowser;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        private bool flagLoadResource = false;
        private bool flagVconfPreloading = false;
        /// <summary>
        /// Returns false only for a rejected 2022 InfoLink version. UNSUPPORT returns true without
        /// registering anything or doing any preloading.
        /// </summary>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            Utility.Instance.PerformanceCheck("Factory_GetComponents_START", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/PrinoRia/src/Factory.cs", "GetComponents", 19);

            FSLogger.ErrorC("[CBHome] ContentsBrowser GetComponents");


            // Reading UGSupportType triggers the lazy classification, so supportType is computed
            // before GetComponentIDAll can read it.
            if (CBConfig.UGSupportType == CBConfig.UG_SUPPORT_TYPE.UNSUPPORT)
            {
                FSLogger.ErrorC("[CBHome] NOT SUPPORT UG, Pass cvm.Add!!");
                return true;
            }

            // InfoLink check
            string infolink = Vconf.GetString("db/comss/infolinkversion");
            FSLogger.ErrorC("[CBHome] InfoLink = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, infolink);

            // The template string supplies the expected length of 19. An empty value, or one of
            // any other length, skips registration but still runs the preloading and assembly
            // loading, and GetComponents returns true.
            if (!string.IsNullOrEmpty(infolink) && infolink.Length == "T-INFOLINK20XX-10XX".Length)
            {
                FSLogger.InfoC("[CBHome] InfoLink.Length = %d1", infolink.Length);
                // Index 10 is just past the ten-character "T-INFOLINK" prefix, and index 15 is
                // just past the dash. For example, "T-INFOLINK2022-1010" gives year "2022" and ver
                // "1010".
                string strYear = infolink.Substring(10, 4);
                string strVer = infolink.Substring(15, 4);
                FSLogger.InfoC("[CBHome] strYear = %s1, strVer = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, strYear, strVer);

                // Non-digit characters in either field make int.Parse throw, and that exception
                // leaves GetComponents uncaught.
                int year = int.Parse(strYear, CultureInfo.InvariantCulture);
                int ver = int.Parse(strVer, CultureInfo.InvariantCulture);

                // Every year other than 2022, earlier or later, registers without a version check.
                if (year != 2022)
                {
                    cvm.Add(PrinoRiaLayer.CLASS_ID, new ComponentAgent(PrinoRiaLayer.Alloc, 10));
                    cvm.Add(CompSettingMediaOption.CLASS_ID, new ComponentAgent(CompSettingMediaOption.Alloc, 10));
                }
                else if (year == 2022 && ver >= 1010)
                {
                    cvm.Add(PrinoRiaLayer.CLASS_ID, new ComponentAgent(PrinoRiaLayer.Alloc, 10));
                    cvm.Add(CompSettingMediaOption.CLASS_ID, new ComponentAgent(CompSettingMediaOption.Alloc, 10));
                }
                else
                {
                    FSLogger.ErrorC("[CBHome] Info Link error");
                    // For example, "T-INFOLINK2022-1005" has ver 1005, which is below 1010, so it
                    // ends here before any preloading.
                    return false;
                }
            }
            // VconfPreloading is async void and is not awaited, so the reads continue on the
            // thread pool after GetComponents returns.
            VconfPreloading();
            LoadDependencies();
            Utility.Instance.PerformanceCheck("Factory_GetComponents_END", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/PrinoRia/src/Factory.cs", "GetComponents", 59);

            return true;
        }

        /// <summary>
        /// Reads each listed key once and discards the values. The flag is set only after the last
        /// read, so an exception partway through leaves it false and the next call repeats the
        /// whole pass.
        /// </summary>
        private async void VconfPreloading()
        {
            await global::System.Threading.Tasks.Task.Run(() => {
                try
                {
                    FSLogger.InfoC("[CBHome] VconfPreloading in");
                    if(!flagVconfPreloading)
                    {
                        FSLogger.InfoC("[CBHome] VconfPreloading Start");

                        bool infoBool;
                        Vconf.GetBool("db/menu/broadcasting/channel_lock", out infoBool);
                        Vconf.GetBool("db/menu/broadcasting/program-rating-lock", out infoBool);
                        Vconf.GetBool("db/setting/accessibility/tts", out infoBool);
                        Vconf.GetInt("db/menu/broadcasting/program_rating_lock/tv_rating/tv_g", out int infoInt);
                        Vconf.GetInt("db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg", out infoInt);
                        Vconf.GetInt("db/menu/broadcasting/program_rating_lock/tv_rating/tv_y", out infoInt);
                        Vconf.GetInt("db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7", out infoInt);
                        Vconf.GetInt("db/menu/broadcasting/program-rating-lock-dvb", out infoInt);
                        // The same key that CBConfig.CheckTVPlusEnable reads.
                        Vconf.GetInt("db/mw/number_of_virtualservices", out infoInt);
                        Vconf.GetInt("db/UB/reset", out infoInt);
                        Vconf.GetInt("db/UB/reset_status", out infoInt);
                        Vconf.GetInt("memory/menu/network/set_time", out infoInt);
                        Vconf.GetInt("memory/volt/firstscreen_state", out infoInt);
                        Vconf.GetInt("db/boot/need_setup_wizard", out infoInt);
                        Vconf.GetInt("db/comss/enforcelogin", out infoInt);
                        Vconf.GetInt("db/sso/account_defaultdisclaimeragree", out infoInt);
                        Vconf.GetString("db/comss/countrycode");
                        Vconf.GetString("db/comss/duid");
                        Vconf.GetString("db/first_screen/type");
                        Vconf.GetString("db/homedatacontrol/disclaimeragrees");
                        Vconf.GetString("db/menu/system/change_pin");
                        Vconf.GetString("db/menu_widget/language");
                        Vconf.GetString("db/mvpd_list/is_ipcontrol");
                        Vconf.GetString("db/mvpd_list/selected_mvpd");
                        Vconf.GetString("db/mw/mso_config");
                        Vconf.GetString("db/theme/theme-type");
                        Vconf.GetString("memory/appfw/current_fullscreen_appid");
                        Vconf.GetString("memory/eden/source/current_source");
                        Vconf.GetString("rtc/db/comss/gpmurl/welrolor");
                        Vconf.GetString("rtc/db/comss/targetgrouptag/welrolor");
                        Vconf.GetString("memory/wizard/wizard_mode");
                        flagVconfPreloading = true;
                        FSLogger.InfoC("[CBHome] VconfPreloading End");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("[CBHome][%s1]Exception: %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, "3.23.05121", e.Message);
                }
            });
        }

        /// <summary>
        /// Loads the two assemblies by fixed path into AssemblyLoadContext.Default. The flag is set
        /// only when both loads succeed, so if the second one fails, the next call starts again
        /// from the first.
        /// </summary>
        private void LoadDependencies()
        {
            FSLogger.ErrorC("[CBHome] PrinoRia load dll.[%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, "3.23.05121");
            if(flagLoadResource)
            {
                FSLogger.ErrorC("[CBHome] Already loaded");
                return;
            }
            try
            {
                AssemblyLoadContext.Default.LoadFromAssemblyPath("/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/ContentsBrowser.Common.dll");
                AssemblyLoadContext.Default.LoadFromAssemblyPath("/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/CBTextResources.dll");
                flagLoadResource = true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome][%s1]Exception: %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, "3.23.05121", e.Message);
            }
        }
    }
}
