/*
 * Registers the SetupSmartHub launcher, which shows the Smart Hub setup popup singleton.
 * LauncherInner passes on the caller's callback, while Launch uses its own OnLauncherCB to decide
 * between exiting and opening the account list.
 */
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using Tizen.Applications;
using Tizen.NUI;

namespace CSAccount.SetupSmartHub
{
	[LauncherInfo(ModuleLauncher.SetupSmartHub)]
	internal class SetupSmartHubLauncher : ModuleLauncherBase
	{
		public SetupSmartHubLauncher()
		{
		}

		public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input = null)
		{
			SetUpSmartHubPopup.Instance.Init(input?.AppControlArgs, input?.CB);
			SetUpSmartHubPopup.Instance.Create();
			// Reports RUNNING right away, because the popup result arrives later through the
			// callback.
			return ModuleLaunchStatus.RUNNING;
		}

		public override void Launch(AppControlReceivedEventArgs e)
		{
			SSOLogger.Start();
			// Makes the window non-opaque when the caller is not the SSO app.
			if (e?.ReceivedAppControl?.CallerApplicationId != Common_Data.SSOAPPNAME)
			{
                Window.Instance.SetOpaqueState(false);
			}
			SetUpSmartHubPopup.Instance.Init(e, OnLauncherCB);
			SetUpSmartHubPopup.Instance.Create();
		}

		void OnLauncherCB(string result, string detailInfo, AppControlReceivedEventArgs e)
		{
			SSOLogger.Start();
			// Cancel (the popup's Later button) reports the result through the common callback and
			// then exits; any other result with args opens the accounts page.
			if (result == ExitType.Later.ToString())
			{
				ModuleLauncherInput.CommonLaunchCB(result, detailInfo, e);
				SSOUtil.AppExit(false);
			}
			else
			{
				if (e != null)
				{
					Modules.GetLauncher(ModuleLauncher.AccountList)?.Launch(e);
				}
			}
		}
	}
}
