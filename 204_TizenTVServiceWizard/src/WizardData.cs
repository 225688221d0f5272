/*
 * Exposes wizard state to pages through static getters that read the shared WizardContext and
 * WizardPageManager singletons or WizardConfigUtil, so each call returns the values current at
 * that moment. Several getters return fixed values (1, false, an empty string or a new Bundle)
 * without reading any state.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core;
using Tizen.TV.Service.Wizard.Core.Utils;

namespace Tizen.TV.Service.Wizard
{
    public class WizardData
    {
        public static bool GetPageList(out Dictionary<string, IWizardProdPage> data)
        {
            // The out value is whatever the page manager returns, and the result is true on every
            // call, even when that dictionary is null or empty.
            data = Singleton<WizardPageManager>.GetInstance().GetPageList();
            return true;
        }

        public static int GetWizardType()
        {
            // Casts the context's enum to int, so callers compare against the enum's underlying
            // numeric values.
            return (int) Singleton<WizardContext>.GetInstance().WizardType;
        }

        public static string GetCurrentPageName()
        {
            return Singleton<WizardContext>.GetInstance().CurrentPageName;
        }

        public static string GetBeforePageName()
        {
            return Singleton<WizardContext>.GetInstance().BeforePageName;
        }

        public static int GetCurrentStepNum()
        {
            return 1;
        }

        public static int GetTotalStepCount()
        {
            return 1;
        }

        public static string GetStartPageParameter()
        {
            return Singleton<WizardContext>.GetInstance().StartPageParam;
        }

        public static string GetLauncherApp()
        {
            return Singleton<WizardContext>.GetInstance().Launcher;
        }

        public static Bundle GetLauncherBundle()
        {
            // Builds a new empty Bundle on each call, so a change one caller makes is not seen by
            // another.
            return new Bundle();
        }

        public static string GetFirstPageName()
        {
            return Singleton<WizardContext>.GetInstance().FirstPageName;
        }

        public static bool IsStepVisible()
        {
            return false;
        }

        public static bool IsReversed()
        {
            // Unlike the other getters, this one reads configuration through WizardConfigUtil
            // rather than the context.
            return WizardConfigUtil.IsReversed();
        }

        public static bool IsOOBERestarted()
        {
            return Singleton<WizardContext>.GetInstance().OOBERestarted;
        }

        public static bool IsMobileOOBEStaus()
        {
            return false;
        }

        public static string GetMobileOOBEVersion()
        {
            return "";
        }

        public static string GetWizardBGImgName()
        {
            return "";
        }

        public static string GetBGMPath()
        {
            return Singleton<WizardContext>.GetInstance().BGMPath;
        }
    }
}
