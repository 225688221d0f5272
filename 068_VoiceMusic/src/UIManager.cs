/*
 * Sits between the player view and the popup view. It forwards UI and key events down to PlayerUI,
 * relays PlayerUI's gui events upward through guiEvent, and relays popup results through
 * notifyPopup. The Sound Wall exit popup is managed here: Back opens or closes it, and while it is
 * open the player keys stay unregistered until HidePopup or a non-exit dismissal registers them
 * again.
 */
using System;
using Tizen;
using Tizen.TV.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace VoiceMusic
{
	class UIManager
	{
		/// <summary>
		/// Set by each constructor call, so GetInstance returns null before any UIManager exists
		/// and the most recently built one afterwards.
		/// </summary>
		private static UIManager m_instance;

		public event EventHandler<PopupUI.PopupEventArgs> notifyPopup;
		public event EventHandler<GuiEventArgs>  guiEvent;


		PlayerUI m_playerUI = new PlayerUI();

		PopupUI m_popupUI = new PopupUI();

		public UIManager()
		{
			Log.Info(Dbg.Tag, "");

			m_playerUI.guiEvent += GuiEventHandler;

			m_popupUI.notifyPopup += PopupEventHandler;

			m_instance = this;
		}

		/// <summary>
		/// Unsubscribes before destroying the child views, so events raised during their teardown
		/// are not routed through this manager; m_instance still points here afterwards.
		/// </summary>
		public void Destroy()
		{
			Log.Info(Dbg.Tag, "");

			UICommon.WindowHide();

			m_popupUI.notifyPopup -= PopupEventHandler;

			m_playerUI.guiEvent -= GuiEventHandler;

			m_playerUI.Destroy();

			m_popupUI.Destroy();

		}

		public static UIManager GetInstance()
		{
			return UIManager.m_instance;
		}

		/*
		Event Process
		*/
		public void ProcessEvent(UIEventArgs s)
		{
			Log.Debug(Dbg.Tag, "");

			// Debug hook that forces a popup state on every event: 1 hides it, 2 shows the error
			// popup, 4 shows the sign-in popup, and any other value does nothing; the event is
			// then handled as usual.
			if (Dbg.UiDebugMode)
			{
			  switch (Dbg.UiShowPopup)
			  {
				case 1: HidePopup(); break;
				case 2: ShowErrorPopup(); break;
				case 4:
				  ShowSignInPopup(); break;
			   default:  break;
			  }
			}

			m_playerUI.ProcessEvent(s);
		}

		/*
		Gui Event Process
		*/
		void SendEvent(GuiEventArgs ea)
		{
			Log.Info(Dbg.Tag, "");

			guiEvent?.Invoke(this, ea);
		}

		void GuiEventHandler(object sender, GuiEventArgs ea)
		{
			// The log tolerates a null ea, but the checks below dereference it.
			Log.Info(Dbg.Tag, ea?.ToString()??"");

			//Sound Wall Exit기능 추가
			if (ea.GuiType == GuiEventArgs.GuiTypeEnum.SoundWallFull || ea.GuiType == GuiEventArgs.GuiTypeEnum.SoundWallMini)
			{
			  // For Sound Wall views, Back toggles the exit popup and EventHideExitPopup closes it
			  // if it is open; neither is forwarded. All other buttons go out through SendEvent.
			  if (ea.Button == GuiEventArgs.ButtonEnum.Back)
			  {
				if (m_popupUI.GetPopupType() == PopupUI.PopupTypeEnum.SoundWallExit)
				{
				  Log.Info(Dbg.Tag, "CHECK EXECUTION !!");
				  HidePopup();

				}
				else
				{
				  ToastPopupWrapper.Hide();
				  // Player keys stay off while the exit popup is open; HidePopup or
				  // PopupEventHandler turns them back on.
				  m_playerUI.UnregisterKey();
				  this.ShowSoundWallExitPopup();
				}

				return;
			  }
			  else if (ea.Button == GuiEventArgs.ButtonEnum.EventHideExitPopup)
			  {
				if (m_popupUI.GetPopupType() == PopupUI.PopupTypeEnum.SoundWallExit)
				{
				  HidePopup();

				  return;
				}
			  }
			  else
			  {
				SendEvent(ea);
			  }
			}//Sound Wall Exit 기능 추가 끝
			else
			{

			  if (ea.GuiType == GuiEventArgs.GuiTypeEnum.Other)
			  {
				// Leaving for the mini player or ambient view first closes any open exit popup, so
				// it does not remain over the new view.
				if (ea.Button == GuiEventArgs.ButtonEnum.ToMiniByFullHomeMenu
				||  ea.Button == GuiEventArgs.ButtonEnum.ToAmbient)
				{
				  Log.Info(Dbg.Tag, "popupType:" + m_popupUI.GetPopupType());

				  if (m_popupUI.GetPopupType() == PopupUI.PopupTypeEnum.SoundWallExit)
				  {
					HidePopup();
				  }
				}

				SendEvent(ea);
				return;

			  }

			  SendEvent(ea);
			}


		}

		public void HideMiniPlayer()
		{
			Log.Info(Dbg.Tag, "");

			m_playerUI.Hide("");
		}

		public void SetUiVisibility(bool bVisible)
		{
			m_playerUI.SetUiVisibility(bVisible);
		}

		/*
		Error popup
		*/
		public void ShowErrorPopup()
		{
			Log.Info(Dbg.Tag, "");

			// Each Show method opens the popup first and then tells PlayerUI it is visible.
			m_popupUI.ShowPopup(PopupUI.PopupTypeEnum.Error);

			m_playerUI.NotifyPopupVisible(true);
		}

		/*
		Sign-in popup
		*/
		public void ShowSignInPopup()
		{
			Log.Info(Dbg.Tag, "");

			m_popupUI.ShowPopup(PopupUI.PopupTypeEnum.SignIn);

			m_playerUI.NotifyPopupVisible(true);
		}

		//Sound Wall Exit 기능 추가
		public void ShowSoundWallExitPopup()
		{
			Log.Info(Dbg.Tag, "");

			m_popupUI.ShowPopup(PopupUI.PopupTypeEnum.SoundWallExit);

			m_playerUI.NotifyPopupVisible(true);
		}
		//Sound Wall Exit 기능 추가 끝

		public void HidePopup()
		{
			Log.Info(Dbg.Tag, "");

			m_popupUI.HidePopup();

			m_playerUI.NotifyPopupVisible(false);
			// Pairs with the UnregisterKey call made before the exit popup opens.
			m_playerUI.RegisterKey();
		}

		void PopupEventHandler(object sender, PopupUI.PopupEventArgs ea)
		{
			Log.Info(Dbg.Tag, "PopupType:" + ea.PopupType
					+ "   SignIn:" + ea.SignIn
					+ "   ButtonPress:" + ea.ButtonPress
					+ "   Timeout:" + ea.Timeout
					+ "  AppExit:" + ea.AppExit);

			// With no notifyPopup subscriber nothing happens at all, including the local restore
			// below.
			if (notifyPopup != null)
			{
			  // An exit popup closed without choosing to exit is settled here: keys and focus
			  // return to the player and the event is not forwarded. Every other popup result goes
			  // to the subscribers.
			  if (ea.PopupType == PopupUI.PopupTypeEnum.SoundWallExit && ea.AppExit == false)
			  {
				m_playerUI.NotifyPopupVisible(false);
				m_playerUI.RegisterKey();
				m_playerUI.RestoreFocus();

			  }
			  else
				notifyPopup(this, ea);
			}
		}

		/*
		Event Process
		*/
		public void ProcessKeyEvent(object sender, KeyEventArgs s)
		{
			Log.Info(Dbg.Tag, "");

			m_playerUI.ProcessKeyEvent(sender, s);
		}

	}
}
