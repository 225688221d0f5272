/*
 * Shows a tile for the most recently saved multi-view arrangement and launches the multiview app
 * when the tile is selected. The component holds the recent data from MMODataControl and sets its
 * own visibility from the apps in that data, the Android provider flag, the screen rotation and
 * multi-HDMI portrait support. It re-checks visibility when the rotation state changes or a
 * watched config key changes. The element rebuilds its UI JSON from freshly fetched recent data,
 * choosing a vertical or horizontal tile and, when needed, the rotation layout. Selection passes a
 * series of checks, then launches at once or first rotates the screen and launches when the
 * rotation completes.
 */
namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
	using System;
	using global::System.Collections.Generic;
	using Tizen.TV.Android.Utils;
	using Tizen.TV.Service.CoBA.BPI;
	using Tizen.TV.Service.CoBA.Common;
	using Tizen.TV.Service.CoBA.Core;
	using Tizen.TV.Service.CoBA.Core.Util;
	using global::CompMultiScreen.CompMultiScreen.Common;
	using global::CompMultiScreen.CompMultiScreen.Control;
	using Newtonsoft.Json.Linq;
	using Tizen.TV.DownloadableApplications;
	using Tizen.TV.ScreenOnScreen;
	using Tizen.TV.ScreenOnScreen.MMOSaveData;
	using Tizen.TV.ScreenOnScreen.MVPreviewData;

	#region RECENTLAYER
	// COMPONENT
	internal class CompMultiScreenRecentTile : Component, IAdditionalConfigStrListener
	{
		public static readonly string CLASS_ID = "d/multiscreen.recent.tile"; // ComponentCategory_ComponentName.ComponentElementName

		/// <summary>
		/// Recent arrangement loaded in the constructor and by UpdateRecentData; null means there
		/// is nothing to show, so UpdateVisibility hides the tile.
		/// </summary>
		private MMOSaveData myData = null;

		// To prevent multiple checks of network status
		private string instanceId;
		/// <summary>
		/// Set once in Run by UpdateNetworkConnectionCheckFlag; when true, OnSelected first shows
		/// the network-disabled message and stops if it is shown.
		/// </summary>
		private bool needToCheckNetworkConnection = false;

		// Accelerator Control
		private bool isFocused = false;
		/// <summary>
		/// Cached copy of Common.IsAndroidServiceProviderPass, so OnChange recomputes visibility
		/// only when the value actually flips.
		/// </summary>
		private bool isAndroidServiceProviderPass = true;

		public CompMultiScreenRecentTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			FSLogger.Info("[MVP] Construct CompMultiScreenRecentTile");

			Elements = new Element[] { new CompMultiScreenRecentTileElement(this) };
			CurrentElement = Elements[0];

			this.instanceId = instanceId;

			// May be null; the methods that read myData check for null before using it, except the
			// rotation branch of OnSelected.
			myData = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MMODataControl>.GetInstance().GetRecentData();
			isAndroidServiceProviderPass = Common.IsAndroidServiceProviderPass;
			FSLogger.Error("[MVP] " + instanceId + "'s Data : " + myData?.ToString());
		}

		public override void Run(int syncCount = 0)
		{
			base.Run(syncCount);

			// Visibility is set from the current rotation state before subscribing to changes, so
			// the tile starts out correct without waiting for an event.
			UpdateVisibility(Singleton<MSView.Controls.AutoRotationControl>.GetInstance().GetRotationState());
			CheckIfAutoRotationEnabled();
			UpdateNetworkConnectionCheckFlag();

			// This handler is removed again in OnExit.
			Singleton<MSView.Controls.AutoRotationControl>.GetInstance().OnChangeRotationState += this.OnChangeRotationState;
			FSConfigAdapter.GetInstance().RegisterConfigStrChanged("db/cncontentbrowser/mango_register", this);

		}

		public void OnChange(string key, string changedValue)
		{
			FSLogger.Error("[MVP] OnChange Key:" + key + " value:" + changedValue);
			// Ignores every other key; only this one can change the Android provider flag that
			// visibility depends on.
			if (!"db/cncontentbrowser/mango_register".Equals(key))
			{
				return;
			}

			if (isAndroidServiceProviderPass != Common.IsAndroidServiceProviderPass)
			{
				isAndroidServiceProviderPass = Common.IsAndroidServiceProviderPass;

				UpdateVisibility(Singleton<MSView.Controls.AutoRotationControl>.GetInstance().GetRotationState());
			}
		}

		private void OnChangeRotationState(MSView.Controls.RotationState rotationState)
		{
			FSLogger.Error($"[MVP] OnChangeRotationState curState:[{rotationState}]");

			UpdateVisibility(rotationState);
			CheckIfAutoRotationEnabled();
		}

		/// <summary>
		/// Hidden when there is no data, when the data holds an APK app and the provider flag is
		/// false, or in portrait when the model lacks multi-HDMI portrait support and the data
		/// holds two or more viewer sub-apps; otherwise visible. UpdateAll runs only when data
		/// exists.
		/// </summary>
		private void UpdateVisibility(MSView.Controls.RotationState rotationState)
		{
			FSLogger.Error($"[MVP] UpdateVisibility rotationState:[{rotationState}]");
			if (myData == null)
			{
				Visible = false;
			}
			else
			{
				// visibility by platform
				if (IsMyDataIncludeAndroidApp() && Common.IsAndroidServiceProviderPass == false)
				{
					Visible = false;
				}
				else if (rotationState == MSView.Controls.RotationState.Portrait && Common.IsMultiHDMISupportOnPortrait() == false && IsMyDataIncludeMultiSource())
				{
					FSLogger.Error("This model does not support MultiSource in Portrait screen. Change to visible FALSE");
					Visible = false;
				}
				else
				{
					Visible = true;
				}
				UpdateAll();
			}
		}

		/// <summary>
		/// Counts apps found in Globals.TVViewerSubAppList and returns at the second match; for
		/// [A(sub), B, C(sub)] the count goes 1, 1, 2, giving true, while a single match gives
		/// false.
		/// </summary>
		private bool IsMyDataIncludeMultiSource()
		{
			if (myData == null)
			{
				FSLogger.Error("MyData is null.");
				return false;
			}

			int appCount = 0;
			foreach (var item in myData.applist)
			{
				// external or broadcast
				if (Globals.TVViewerSubAppList.Contains(item.appid))
				{
					appCount++;
				}

				if (appCount > 1)
				{
					// at least two external app has to be included in myData
					return true;
				}
			}
			return false;
		}

		private void CheckIfAutoRotationEnabled()
		{
			FSLogger.Error($"[MVP] CheckIfAutoRotationEnabled  IsAutoRotaionEnabled:[{Singleton<MSView.Controls.AutoRotationControl>.GetInstance().IsAutoRotaionEnabled()}]");
			// Keeps isUsingRotationLayoutId as the inverse of the auto-rotation setting: with
			// auto-rotation on and the flag true, the two are equal, so the flag becomes false and
			// the elements are refreshed; if they already differ nothing happens.
			if (myData != null && myData.isUsingRotationLayoutId == Singleton<MSView.Controls.AutoRotationControl>.GetInstance().IsAutoRotaionEnabled())
			{
				myData.isUsingRotationLayoutId = !Singleton<MSView.Controls.AutoRotationControl>.GetInstance().IsAutoRotaionEnabled();
				UpdateElements();
			}
		}

		/// <summary>
		/// Returns true at the first app whose store lookup reports an APK type; ids the lookup
		/// cannot find come back null and are skipped.
		/// </summary>
		private bool IsMyDataIncludeAndroidApp()
		{
			if (myData == null)
			{
				return false;
			}

			foreach (var item in myData.applist)
			{
				FSLogger.Info($"{item.appid}");
				var downloadableApp = FSWebApp.GetAppInfoByStoreIdOrAppId(item.appid);
				if (downloadableApp != null && downloadableApp.AppType == DownloadableApp.AppsType.APK)
				{
					FSLogger.Info("Android app is included");
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Collects the app ids, drops those listed in Globals.NoNetworkCompositionAppIDList and
		/// sets the flag when any remain; for [X, Y] with only Y listed, [X] is left, so the flag
		/// is true. An empty list gives false; on an exception the flag keeps its previous value.
		/// </summary>
		private void UpdateNetworkConnectionCheckFlag()
		{
			if (myData != null && myData.applist != null)
			{
				try
				{
					// Deep copy for no affecting the original data.
					List<string> copyOfAppList = new List<string>();

					foreach (var item in myData.applist)
					{
						copyOfAppList.Add(item.appid);
						FSLogger.Error("[MVP] [" + InstanceID + "]: " + item.appid);
					}

					// Same way to compare with Globals.NoNetworkCompositionAppIDList
					copyOfAppList.RemoveAll(appid => Globals.NoNetworkCompositionAppIDList.Contains(appid));
					needToCheckNetworkConnection = (copyOfAppList.Count > 0 ? true : false);
					FSLogger.Error($"[MVP] [{InstanceID}] Need to check Network:[{needToCheckNetworkConnection}]");
				}
				catch (Exception e)
				{
					FSLogger.Error("Exception: " + e.Message);
				}
			}
		}

		/// <summary>
		/// Only replaces the stored data; visibility, the network flag and the rotation layout flag
		/// are not recomputed here.
		/// </summary>
		public void UpdateRecentData()
		{
			FSLogger.Error("[MVP] UpdateRecentData");
			myData = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MMODataControl>.GetInstance().GetRecentData();
		}

		public override void OnExit()
		{
			base.OnExit();
			Singleton<MSView.Controls.AutoRotationControl>.GetInstance().OnChangeRotationState -= this.OnChangeRotationState;
		}

		public override bool WantToFocus(ref int priority)
		{
			FSLogger.Error("[MVP] WantToFocus");
			// Priority is always 0; whether focus is wanted comes from MVPreviewWantToFocusManager
			// for the MVHub preview layer.
			priority = 0;
			return MVPreviewWantToFocusManager.GetValue(PreviewLayerType.MVHub);
		}

		public override string ContentType()
		{
			return "multiview";
		}

		public override string ContentInfo()
		{
			return "com.quavilor.tv.multiscreen";
		}

		public override string AcceleratorType()
		{
			return "Recent";
		}

		public override string AcceleratorInfo()
		{
			// Combines the fixed section name with this tile's instance id so each recent tile
			// reports a distinct value.
			return "Recent," + instanceId;
		}

		public override string AcceleratorSectionInfo()
		{
			return "Recent";
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompMultiScreenRecentTile(parent, instanceId);
		}

		public override void OnUnfocused(Tizen.TV.Service.CoBA.BPI.Element element)
		{
			FSLogger.Error("OnUnfocused");
			isFocused = false;

			base.OnUnfocused(element);
		}

		public override void OnFocused(Tizen.TV.Service.CoBA.BPI.Element element)
		{
			FSLogger.Error("OnFocused");
			isFocused = true;

			base.OnFocused(element);
		}

		/// <summary>
		/// Each check below returns early and skips the launch: the network message, the disclaimer
		/// popup, graphic zoom and rotation in progress, in that order.
		/// </summary>
		public override void OnSelected(Tizen.TV.Service.CoBA.BPI.Element element)
		{
			base.OnSelected(element);
			FSLogger.Info("[MVP] OnSelected CompMultiScreen Tile");

			if (needToCheckNetworkConnection == true)
			{
				// Message.Show returning true means the message was shown, so selection stops
				// here.
				if (Message.Show(Message.Type.NETWORK_DISABLE, Tizen.TV.Service.CoBA.Common.DB.PACKAGE_NAME, true) == true)
				{
					FSLogger.Debug("[MVP] NetworkDisable return");
					return;
				}
			}
			FSLogger.Debug("[MVP] Network OK!!");

			if (Message.Show(Message.Type.WARNING_DISCLAIMER_POP, Tizen.TV.Service.CoBA.Common.DB.PACKAGE_NAME, true) == true)
			{
				FSLogger.Debug("[MVP] DisclaimerWarning return");
				return;
			}

			// check graphic zoom status
			if (IsGraphicZoomEnabled() == true)
			{
				// diaplay zoom modes are not supported.
				string toastMessage = ResourceMultiScreen.Text(ResourceMultiScreen.ToastPopupType.MULTIVIEW_SUPPORT_ONLY_DEFAULT_ZOOM);
				// Multiview is refused while graphic zoom is on; a toast explains this instead.
				Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(toastMessage, 3);
				return;
			}

			// A rotation key press or an ongoing rotation blocks the launch, so it cannot start
			// mid-rotation.
			if (Singleton<MVKeyControl>.GetInstance().IsPressedRotationKey == true
				|| Singleton<MSView.Controls.AutoRotationControl>.GetInstance().CheckRotatingState())
			{
				FSLogger.Error("Do not run multiview while rotating");
				return;
			}

			if (Singleton<MSView.Controls.AutoRotationControl>.GetInstance().IsAutoRotaionEnabled() == false) // Rotation turned off
			{
				LaunchMultiview();
			}
			else // Rotation turned on
			{
				// With auto-rotation on, a mismatch between the screen and the saved orientation
				// triggers a rotation first; a portrait screen with horizontal saved data sends
				// the virtual key toward horizontal, and launching waits for OnChangeDone.
				if ((Singleton<MSView.Controls.AutoRotationControl>.GetInstance().GetRotationState() == MSView.Controls.RotationState.Portrait && myData.isVerticalState == false) ||
					(Singleton<MSView.Controls.AutoRotationControl>.GetInstance().GetRotationState() == MSView.Controls.RotationState.Landscape && myData.isVerticalState == true))
				{
					Singleton<MSView.Controls.AutoRotationControl>.GetInstance().SendRotationVirtualKey(myData.isVerticalState);
					
					// Subscribed after the key is sent; OnChangeDone removes itself, so each
					// rotation gives at most one launch.
					Singleton<MSView.Controls.AutoRotationControl>.GetInstance().OnChangeRotationStateDone += OnChangeDone;
				}
				else
				{
					LaunchMultiview();
				}
			}
			FSLogger.Error("[MVP] com.quavilor.tv.multiscreen launchapp done");
			// Runs in both branches, including when the launch is still waiting for the rotation
			// to finish.
			Common.RequestPauseByMVState(this);

			KPIManager.SendSelect(this);
		}

		private static bool IsGraphicZoomEnabled()
		{
			int isGraphicZoomEnabled = 0;

			FSConfigAdapter.GetInstance().GetConfigInt("memory/menu/system/accessibility/graphiczoom", out isGraphicZoomEnabled);

			FSLogger.Error($"[MVP] IsGraphicZoomEnabled isEnable:{isGraphicZoomEnabled}");

			// Any nonzero config value counts as enabled.
			return isGraphicZoomEnabled == 0 ? false : true;
		}

		/// <summary>
		/// Launches only if the rotation succeeded, but always unsubscribes so a later rotation
		/// does not launch again.
		/// </summary>
		private void OnChangeDone(bool rotateSuccess)
		{
			FSLogger.Error($"[MVP] OnChangeDone {rotateSuccess}");
			if (rotateSuccess)
			{
				LaunchMultiview();
			}
			Singleton<MSView.Controls.AutoRotationControl>.GetInstance().OnChangeRotationStateDone -= this.OnChangeDone;
		}

		private void LaunchMultiview()
		{
			FSLogger.Error("[MVP] LaunchMultiview");
			Dictionary<string, string> payLoad = new Dictionary<string, string>();

			// The data is fetched again only to confirm a recent arrangement exists; when it is
			// null nothing is launched.
			MMOSaveData RecentData = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MMODataControl>.GetInstance().GetRecentData();
			if (RecentData == null)
			{
				FSLogger.Error("[MVP] Fail to get mydata's index");
				return;
			}

			FSLogger.Error("[MVP] Data index:[" + RecentData.name + "]");

			Saved save = new Saved();
			save.index = "100";

			payLoad.Add("LaunchBy", "SavedPreview");
			// With default settings this serializes to {"index":"100"}, telling the app which
			// saved entry to open.
			payLoad.Add("LaunchData", Newtonsoft.Json.JsonConvert.SerializeObject(save));
			payLoad.Add("__K_EX_FORCE_BOOST", "enable");
			payLoad.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");

			FSLogger.Error("=====================================================");
			// The boost request is made before the launch, which runs through the parallel task
			// below.
			LaunchBooster.BoostRequestByAppId("com.quavilor.tv.multiscreen");
			FSLogger.Error("=====================================================");

			// Only failures raised while scheduling the task are caught here; the launch itself
			// runs inside the task.
			try
			{
				FSParallelThread.Task(
					(object wo) => {
						AppLauncher.LaunchApp("com.quavilor.tv.multiscreen", payLoad, false);
						return null;
					}, null, false, 5000);
			}
			catch (Exception e)
			{
				FSLogger.Error("[MVP] Fail to launch Multiscren. Error : " + e.Message);
			}
		}

		/// <summary>
		/// A single property, so the launch data JSON holds only the index key.
		/// </summary>
		private class Saved
		{
			public string index { get; set; }
		}

		/// <summary>
		/// Returns true only when the vconf string parses as JSON and its "mode" equals "off"; a
		/// null value, a missing key, parse errors or vconf errors all give false.
		/// </summary>
		private bool m_IsMultiViewOff()
		{
			FSLogger.Error("[MVP] m_IsMultiViewOff");
			try
			{
				string previewValue = Tizen.TV.System.Vconf.GetString("memory/multiscreen/info");
				if (previewValue == null)
				{
					FSLogger.Error("[MVP] Fail to get memory/multiscreen/info");
					return false;
				}
				else
				{
					try
					{
						JObject json = JObject.Parse(previewValue);
						string mode = json["mode"].ToString();

						FSLogger.Error("[MVP] mode : " + mode);

						if (mode != null && mode.Equals("off"))
						{
							return true;
						}

						return false;
					}
					catch (Exception e)
					{
						FSLogger.Error("[MVP] Fail to parse json. error " + e.Message);
					}
				}
			}
			catch (Exception e)
			{
				FSLogger.Error("[MVP] Fail to get memory/multiscreen/info. error " + e.Message);
			}
			return false;
		}
	}

	// ELEMENT
	internal class CompMultiScreenRecentTileElement : Element
	{
		/// <summary>
		/// The parent component's instance id, passed to the resource data so the UI JSON names
		/// this tile.
		/// </summary>
		private string PreviewId { get; set; }

		public CompMultiScreenRecentTileElement(Entity parent) : base(parent, null)
		{
			PreviewId = parent.InstanceID;
		}

		public override void Update()
		{
			UpdateMenuItems();
			// The UI JSON is rebuilt on every update from freshly fetched recent data, not from
			// the component's cached copy.
			UIJson = UIData();
		}

		private void UpdateMenuItems()
		{
			FSLogger.Error("UpdateMenuItems id:[" + PreviewId + "]");
		}

		private string UIData()
		{

			ResourceMultiScreen resourceMultiScreen = new ResourceMultiScreen();
			MMOSaveData data = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MMODataControl>.GetInstance().GetRecentData();
			if (data != null)
			{
				// Only temp is edited below, so substituting the rotation layout does not touch
				// data.
				MMOSaveData temp = new MMOSaveData(data);
				ResourceMultiScreen.TitleShowType title = ResourceMultiScreen.TitleShowType.NOT_SHOW_TITLE;

				FSLogger.Info($"isUsingRotationLayoutId:{temp.isUsingRotationLayoutId}");
				// Without the rotation layout the tile type follows the saved orientation; with it
				// the type follows the current screen rotation.
				if (temp.isUsingRotationLayoutId == false)
				{
					return resourceMultiScreen.Data(temp.isVerticalState ? ResourceMultiScreen.UIType.MULTISCREEN_RECENT_VERTICAL_TILE : ResourceMultiScreen.UIType.MULTISCREEN_RECENT_HORIZONTAL_TILE, PreviewId, Newtonsoft.Json.JsonConvert.SerializeObject(temp), title);
				}
				else
				{
					// When the screen faces the other way from the saved arrangement, the rotation
					// layout id and style are shown instead of the normal ones.
					if (IsOppositeOrientation(temp))
					{
						FSLogger.Error("Using RotationLayoutID");
						temp.LayoutId = data.RotationLayoutId;
						temp.style = data.RotationStyle;
					}

					string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(temp);
					if (Singleton<MSView.Controls.AutoRotationControl>.GetInstance().GetRotationState() == MSView.Controls.RotationState.Portrait)
					{
						return resourceMultiScreen.Data(ResourceMultiScreen.UIType.MULTISCREEN_RECENT_VERTICAL_TILE, PreviewId, jsonString, title);
					}
					else
					{
						return resourceMultiScreen.Data(ResourceMultiScreen.UIType.MULTISCREEN_RECENT_HORIZONTAL_TILE, PreviewId, jsonString, title);
					}
				}
			}
			else
			{
				FSLogger.Error("GetRecentData fail.");
				// With no recent data a horizontal tile is built with an empty id, no data and the
				// title shown.
				return resourceMultiScreen.Data(ResourceMultiScreen.UIType.MULTISCREEN_RECENT_HORIZONTAL_TILE, String.Empty, null, ResourceMultiScreen.TitleShowType.SHOW_TITLE);
			}
		}

		/// <summary>
		/// True when the saved arrangement is vertical and the screen is landscape, or horizontal
		/// and the screen is portrait; always false when the rotation layout flag is off.
		/// </summary>
		private bool IsOppositeOrientation(MMOSaveData data)
		{
			if (data.isUsingRotationLayoutId == false)
			{
				return false;
			}

			// return equal to data.IsVerticalState()
			if (data.isVerticalState == true && Singleton<MSView.Controls.AutoRotationControl>.GetInstance().GetRotationState() == MSView.Controls.RotationState.Landscape)
			{
				return true;
			}

			// return equal to !data.IsVerticalState()
			if (data.isVerticalState == false && Singleton<MSView.Controls.AutoRotationControl>.GetInstance().GetRotationState() == MSView.Controls.RotationState.Portrait)
			{
				return true;
			}

			return false;
		}

		private class JsonData
		{
			public string title { get; set; }
			public string subtitle { get; set; }
			public string focused_icon { get; set; }
			public string unfocused_icon { get; set; }
			public string type { get; set; }

			public JObject extension { get; set; }
		}
	}
	#endregion
}
