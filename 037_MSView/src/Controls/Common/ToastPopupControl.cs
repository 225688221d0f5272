/*
 * Shows system toast popups by sending a launch request to the alert syspopup app, either right
 * away or deferred until a given state machine status completes. Deferred requests are queued per
 * status and drained by the OnCompleteStatus handler. Initialize must be called before queued
 * toasts can appear, and Terminate unsubscribes and drops anything still pending.
 */
using System;
using System.Collections.Generic;

using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Status = Tizen.TV.ScreenOnScreen.StateMachine.Status;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.Common
{
	internal class ToastPopupControl : Singleton<ToastPopupControl>
	{
		private const int TOAST_POPUP_DEFAULT_TIMEOUT = 3;

		/// <summary>How long a toast stays, in seconds: the short one is the default.</summary>
		internal static class ToastVisibleTime
		{
			public const int ShortTime = TOAST_POPUP_DEFAULT_TIMEOUT;
			public const int LongTime = 5;
		}

		class ToastPopupRequestInfo
		{
			public string Text { get; private set; } = string.Empty;
			public int TimeOut { get; private set; } = TOAST_POPUP_DEFAULT_TIMEOUT;

			public ToastPopupRequestInfo(string text, int timeout)
			{
				Text = text;
				TimeOut = timeout;
			}
		}
		/// <summary>
		/// Holds one pending-toast list per Status except Init. Requests for a status with no list
		/// are silently ignored.
		/// </summary>
		private Dictionary<Status, List<ToastPopupRequestInfo>> requestList = new Dictionary<Status, List<ToastPopupRequestInfo>>();

		private ToastPopupControl()
		{
			ClearRequestList();
		}

		public void Initialize()
		{
			FSLogger.Info();
			// Without this subscription, toasts queued through SetToShowToastPopupInStateChange
			// are never shown.
			Singleton<StateMachine>.GetInstance().OnCompleteStatus += OnCompleteStatusEvent;
		}

		public void Terminate()
		{
			FSLogger.Info();
			Singleton<StateMachine>.GetInstance().OnCompleteStatus -= OnCompleteStatusEvent;
			ClearRequestList();
		}

		public void ShowToastPopup(string text, int timeout = TOAST_POPUP_DEFAULT_TIMEOUT)
		{
			// The launch runs on a parallel task, so the caller returns at once and any launch
			// failure is only logged, never reported back.
			FSParallelThread.Task(o =>
			{
				FSLogger.Error($"ShowToastPopup(timeout : {timeout}) : {text}");

				try
				{
					AppControl appControl = new AppControl();
					appControl.Operation = AppControlOperations.Default;
					appControl.ApplicationId = "org.tizen.alert-syspopup";
					appControl.ExtraData.Add("type", "toast");
					appControl.ExtraData.Add("text", text);
					// The timeout is passed as text, as are all the extra-data values.
					appControl.ExtraData.Add("timeout", timeout.ToString());
					appControl.ExtraData.Add("app_name", "null");
					AppControl.SendLaunchRequest(appControl);
					FSLogger.Error("Send Launch Request");
				}
				catch (LaunchRejectedException ex)
				{
					FSLogger.Error("Launch rejected will be launched by AppControl!: " + ex.Message);
				}
				catch (PermissionDeniedException ex)
				{
					FSLogger.Error("AppControl permission denied: " + ex.Message + " ");
				}
				catch (Exception ex)
				{
					FSLogger.Error(ex);
				}

				// The task produces no result; the returned null only satisfies the delegate's
				// return type.
				return null;
			}, null, false, 5000);
		}

		public void SetToShowToastPopupInStateChange(Status status, string text, int timeout = TOAST_POPUP_DEFAULT_TIMEOUT)
		{
			FSLogger.Error($"SetToShowToastPopupInStateChange status:[{status}] text:[{text}] timeout:[{timeout}]");
			if (requestList.TryGetValue(status, out var list))
			{
				list.Add(new ToastPopupRequestInfo(text, timeout));
			}
		}

		private void ClearRequestList()
		{
			FSLogger.Error();
			requestList.Clear();
			foreach (Status item in Enum.GetValues(typeof(Status)))
			{
				// Init gets no list, so SetToShowToastPopupInStateChange with Status.Init adds
				// nothing.
				if (item == Status.Init)
				{
					continue;
				}
				requestList.Add(item, new List<ToastPopupRequestInfo>());
			}
		}

		private void OnCompleteStatusEvent(State src, State dest, Status status, RequestInfo requestInfo)
		{
			FSLogger.Error($"OnCompleteStatusEvent status:[{status}]");
			if (requestList.TryGetValue(status, out var list) && list.Count > 0)
			{
				foreach (var item in list)
				{
					ShowToastPopup(item.Text, item.TimeOut);
				}
				// Clearing the list after showing every entry means each queued toast appears only
				// once, on the first completion of its status.
				list.Clear();
			}
		}
	}
}
