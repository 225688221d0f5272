/*
 * A one-button error popup for a failed server connection. The constructor sets the title, message
 * and OK button, and choosing OK exits the whole application.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using Tizen.Applications; 
using static Tizen.TV.FLUX.Component.PopupBase;

namespace MultiViewSetupApp
{
	internal class ServerErrorPopupView : CommonPopup
	{
		public ServerErrorPopupView()
		{
			Initialize();
		}

		private void Initialize()
		{
			this.TitleText = Resources.COM_SID_ERROR_KR_ERROR;
			this.MessageText = Resources.TV_SID_PRINCIPLE_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK_TRY;
			SetPopupButton(Resources.COM_SID_OK);
			ButtonEvent = new EventHandler<ButtonEventArgs>(OnPopupButtonEvent);
		}

		private void OnPopupButtonEvent(object sender, ButtonEventArgs e)
		{
			FSLogger.Debug($"Focused Button Index : {e.ButtonIndex}, e : {e}");

			// Only the OK event type exits; any other button event is just logged.
			if (e.EventType == EventTypes.OK)
			{
				Application.Current.Exit();
			}
		}
	}
}
