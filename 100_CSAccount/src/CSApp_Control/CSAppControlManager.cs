/*
 * Routes an incoming app control to a module launcher, doing one-time setup on the first call.
 * HandleDataInAppControl runs Init, which sets window opacity and initialises the page manager and
 * KPI log. It then tries StartByAppControl, which stores the event args in a static field for
 * RouteWithLaunchType to read. If no launcher is found by launch type, and the app was not
 * launched by the SSO UG, LaunchWithoutLaunchType picks the default module or the account list.
 */
using System;
using System.Collections.Generic;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using Tizen.Applications;
using Tizen.NUI;
using static CSAccount.Common_Util.Common_Data;

namespace CSAccount.CSApp_Control
{
    /// <summary>
    /// appControler only including AppControl handler and launch target pages
    /// </summary>
    public class CSAppControlManager
    {
        /// <summary>
        /// Set by StartByAppControl and read by RouteWithLaunchType, so it must be set before
        /// routing or the chosen module is never launched.
        /// </summary>
        private static AppControlReceivedEventArgs appControlReceivedEventArgs;
        /// <summary>
        /// Guards Init so page, KPI and opacity setup run once per process, even when several app
        /// controls arrive.
        /// </summary>
        private static bool FlagInit = false;

        private static void SetWindowOpaqueStateForAvoidRelaunchState(AppControlReceivedEventArgs e)
        {
			SSOLogger.Start();
			SSOLogger.Info("Change to Not set Opaque");


			if (SSOUtil.IsLaunchBySSOUG || SSOUtil.IsLaunchByWizard()) {
				SSOLogger.Info("Launch by Wizard UG, no need to set opaque state");
			} else {
				// A payload under KEY_DATA whose parsed request has mode "1" keeps the window
				// transparent and returns at once; any other payload, or none, makes it opaque.
				if ((e?.ReceivedAppControl?.ExtraData).TryGet(Common_Data.KEY_DATA, out string launchData) && !string.IsNullOrEmpty(launchData)) {
					SSOLogger.Info("payload is " + launchData);
					var request = SSORequest.GetResult(launchData);
					if (request != null && request.mode == "1") {
						SSOLogger.Info("Set Opaque false: sso_show_with_transparent_win call");
						Window.Instance.SetOpaqueState(false);
						return;
					}
				}

				SSOLogger.Info("Individual CSAccount, need to set opaque state");
				Window.Instance.SetOpaqueState(true);
			}

			SSOLogger.End();
		}

		private static void Init(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            if (FlagInit)
            {
                SSOLogger.Err("Alread init!! return!");
                return;
            }
            FlagInit = true;

            /// Change to Not set Opaque 
            SetWindowOpaqueStateForAvoidRelaunchState(e);
            PageManager.Instance.Init(e);
            SSOKPILog.Instance.Init(e.ReceivedAppControl);
            SSOLogger.End();
        }

        /// <summary>
        /// Instead of using MappingLauncher, using GetLauncher to map all properties and then cached. This can fix launch parameter no effect problem.
        /// </summary>
        public static void MappingLauncherInCollection()
        {
            SSOLogger.Start();

            try
            {
                // Calling with no type builds and caches every launcher; a failure is logged and
                // swallowed, so startup goes on.
                Modules.GetLauncher();
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }

            SSOLogger.End();
        }

		public static void HandleDataInAppControl(AppControlReceivedEventArgs e, List<AccountInfo.Account> accounts)
		{
			SSOLogger.Start();

			Init(e);

			// StartByAppControl returns false when the launch type is missing or no launcher
			// matches it, and only then is the fallback tried.
			if (!StartByAppControl(e))
			{
				if (!SSOUtil.IsLaunchBySSOUG) {
					SSOLogger.Info("Program not in OOBE then try to launch without launch type");
					LaunchWithoutLaunchType(e, accounts);
				}
			}

			SSOLogger.End();
		}

		public static void LaunchWithoutLaunchType(AppControlReceivedEventArgs e, List<AccountInfo.Account> accounts = null)
		{
			SSOLogger.Start();

			// A null list makes this test false, so null goes to the account list with a null
			// ExtInfo; only an empty list picks the default module.
			if (accounts?.Count == 0)
			{
				var module = Modules.DefauleModule();
				if (module != null)
				{
					module.Launch(e);
				}
				else
				{
					SSOUtil.AppExit(false);
				}
			}
			else
			{
				if (Modules.GetLauncher(ModuleLauncher.AccountList) != null)
				{
					Modules.GetLauncher(ModuleLauncher.AccountList)?.LauncherInner(new ModuleLauncherInput { ExtInfo = accounts, AppControlArgs = e });
				}
				else
				{
					SSOUtil.AppExit(false);
				}
			}
		}

		public static bool StartByAppControl(AppControlReceivedEventArgs e)
		{
			SSOLogger.Start();
			appControlReceivedEventArgs = e;


			// The && stops routing when the launch type key is missing, so the method returns
			// false without calling RouteWithLaunchType.
			return (e?.ReceivedAppControl?.ExtraData).TryGet(Common_Data.Launch_Type, out string launchType)
				&& RouteWithLaunchType(launchType);
		}

		public static bool RouteWithLaunchType(string launchType)
		{
			SSOLogger.Start(launchType);
			try
			{
				var moduleLauncher = Modules.GetLauncher(SSOUtil.EnumParse<ModuleLauncher>(launchType));
				if (moduleLauncher != null)
				{
					// Writes the launch type back into the extra data so the launched module sees
					// it alongside the original arguments.
					appControlReceivedEventArgs?.ReceivedAppControl?.ExtraData?.Add(Common_Data.Launch_Type, launchType);
					SSOLogger.Info("Launcher type " + launchType);
					if (appControlReceivedEventArgs != null && moduleLauncher != null)
					{
						moduleLauncher.Launch(appControlReceivedEventArgs);
					}
					// Returns true once a launcher is found, even if no stored args were there to
					// launch it with.
					return true;
				}
			}
			catch (Exception error)
			{
				// Any exception, from parsing the type or from the launch, is logged and makes the
				// method return false.
				SSOLogger.Err($"{error.GetType()} ： {error.Message}");
			}

			return false;
		}

        public static void Dispose()
        {
            SSOLogger.Start("csapp_contro_manager dispose with view page stack clear and module launcher dispose");
            PageManager.Instance.ClearStack(NavigateInfo.PageStackCleanWithRootTemplate);
            // Every cached launcher is disposed with a null callback after the page stack is
            // cleared.
            foreach (var item in Modules.GetLauncher().Values)
            {
                item?.Dispose((OnLauncherCB)null);
            }
            SSOLogger.End();
        }
    }
}
