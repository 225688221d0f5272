/*
 * Shows a toast by sending a Tizen AppControl launch request that asks the system alert popup app
 * to display the text. The request is built and sent on a worker thread, so ShowToastPopup returns
 * at once and any failure is only logged.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace MultiViewSetupApp.Utils
{
    class ToastPopupControl : Singleton<ToastPopupControl>
    {
		/// <summary>
		/// The constructor is private, so the only instance comes from the Singleton base.
		/// </summary>
		private ToastPopupControl() { }

		public void ShowToastPopup(string text, int timeout = 3)
        {
			FSParallelThread.Task(new WorkerTask((o) =>
			{
				FSLogger.Error(String.Format("ShowToastPopup(timeout : {0}) : {1}", timeout, text));
				try
				{
					AppControl appControl = new AppControl();
					appControl.Operation = "http://tizen.org/appcontrol/operation/default";
					appControl.ApplicationId = MMOConfig.ALERT_SYSPOPUP_APPID;
					// Without extra data nothing can be passed to the popup, so the request is
					// abandoned.
					if (appControl.ExtraData == null)
					{
						FSLogger.Error("something wrong ExtraData == null");
						return null;
					}
					appControl.ExtraData.Add("type", "toast");
					appControl.ExtraData.Add("text", text);
					appControl.ExtraData.Add("timeout", timeout.ToString());
					appControl.ExtraData.Add("app_name", "null");
					AppControl.SendLaunchRequest(appControl);
					FSLogger.Error("Send Launch Request");
				}
				catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
				{
					FSLogger.Error("Launch rejected will be launched by AppControl!: " + e.Message);
				}
				catch (Tizen.Applications.Exceptions.PermissionDeniedException e)
				{
					FSLogger.Error("AppControl permission denied: " + e.Message + " ");
				}
				catch (Exception e)
				{
					FSLogger.Exception(e);
				}
				return null;
			}), null);
        }
	}
}
