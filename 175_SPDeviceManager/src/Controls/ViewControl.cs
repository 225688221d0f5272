/*
 * A singleton that owns one transparent full-screen root view and the guide view built on it, and
 * raises or lowers the window as they are shown or hidden. Initialize must run first. Until then,
 * the root-view and window calls only log and return. ShowGuideView shows the guide view and then
 * the root view, which raises the window. HideAll hides both views, renders a frame and lowers the
 * window. DisposeAll clears the fields so that Initialize can build the views again.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using static SPDeviceManager.Configs.Enums;
using SPDeviceManager.Views;

namespace SPDeviceManager.Controls
{
	class ViewControl : Singleton<ViewControl>
    {
		private View rootView = null;
		private Layer defaultLayer = null;
		private GuideView guideView = null;
		/// <summary>
		/// Set true at the end of Initialize and false in DisposeAll.
		/// </summary>
		public bool IsInitDone { get; set; }

		public ViewControl()
		{
			FSLogger.Error("ViewControl created");
			this.IsInitDone = false;
		}

		private void RotationStatusHandler(ROTATION_STATUS from, ROTATION_STATUS to)
		{
			FSLogger.Error("RotationStatus is changed from: " + from.ToString() + " to " + to.ToString());
		}

		/// <summary>
		/// Draws one frame, so that a view shown or hidden by the calls below reaches the screen.
		/// </summary>
		private void RenderOnce()
		{
			Window.Instance.RenderOnce();
		}
		public void Initialize()
		{
			// Has been Initialized.
			if (rootView != null)
			{
				// Returning early keeps a repeated call from adding a second root view to the
				// layer.
				return;
			}
			Window.Instance.BackgroundColor = Color.Transparent;
			Window.Instance.SetTransparency(true);
			// The root view is fixed at 1920x1080, not taken from the window size.
			rootView = new View()
			{
				Size2D = new Size2D(1920, 1080),
				BackgroundColor = Color.Transparent
			};
			defaultLayer = Window.Instance.GetDefaultLayer();
			defaultLayer.Add(rootView);
			guideView = new GuideView(rootView);
			// The views start hidden with the window lowered, until ShowGuideView is called.
			this.HideAll();
			this.IsInitDone = true;
		}
		public void HideAll()
		{
			FSLogger.Error("HideAll");
			HideRootView();
			HideGuideView();
			RenderOnce();
			LowerWindow();
		}
		public void RaiseWindow()
		{
			if (rootView == null)
			{
				FSLogger.Error("rootLayout is null. skip RaiseWindow");
				return;
			}
			FSLogger.Error("RaiseWindow");
			rootView.RaiseToTop();
			Window.Instance.Raise();
		}

		public void LowerWindow()
		{
			if (rootView == null)
			{
				FSLogger.Error("rootLayout is null. skip LowerWindow");
				return;
			}
			FSLogger.Error("LowerWindow");
			rootView?.LowerToBottom();
			Window.Instance.Lower();
		}

		//================Top Control View========
		public void ShowRootView()
		{
			if (rootView == null)
			{
				FSLogger.Error("rootView is null. skip ShowRootLayout");
				return;
			}
			FSLogger.Error("ShowRootView");
			rootView.Show();
			// Showing the root view also raises it and the window, so callers need no separate
			// RaiseWindow.
			RaiseWindow();
		}
		public void HideRootView()
		{
			if (rootView == null)
			{
				FSLogger.Error("rootView is null. skip HideRootLayout");
				return;
			}
			FSLogger.Error("HideRootView");
			rootView.Hide();
			LowerWindow();
			RenderOnce();
		}

		public void ShowGuideView()
		{
			guideView?.Show();
			this.ShowRootView();
		}
		public void HideGuideView()
		{
			// Only the guide view is hidden; the root view and the window stay as they are.
			guideView?.Hide();
		}
		public void DisposeAll()
		{
			this.HideAll();
			// The guide view is terminated before the root view leaves the layer and is disposed.
			// Nulling rootView then lets Initialize pass its null check and rebuild.
			guideView?.Terminate();
			defaultLayer.Remove(rootView);
			rootView?.Dispose();
			guideView = null;
			rootView = null;
			this.IsInitDone = false;
		}
	}
}
