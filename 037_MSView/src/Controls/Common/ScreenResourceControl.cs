/*
 * Decides whether an app may be launched on a given multiview screen by comparing the app's
 * resource needs with the highest resource each screen position supports. The singleton
 * constructor builds that per-position table once from configuration, and
 * IsAppCanBeLaunchedOnScreen then only reads it.
 */
using System;
using System.Collections.Generic;
using static MSView.Common.MVConfig;

using MSView.Common;
using MSView.Controls.AppInfo;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.Common
{
	internal class ScreenResourceControl : Singleton<ScreenResourceControl>
	{
		/// <summary>
		/// The member order matters: NONE &lt; FHD &lt; UHD, so the checks below use plain
		/// less-than comparisons.
		/// </summary>
		public enum MVResource
		{
			NONE = 0,
			FHD,
			UHD,
		}

		/// <summary>
		/// The highest resource per screen position, filled once by CheckResources and read by
		/// IsAppCanBeLaunchedOnScreen.
		/// </summary>
		Dictionary<MVScreenPosition, MVResource> screenMaxResourceMap = new Dictionary<MVScreenPosition, MVResource>();

		private ScreenResourceControl()
		{
			CheckResources();
		}

		private void CheckResources()
		{
			FSLogger.Error("CheckResources");
			// The loops cover Main through the position whose numeric value equals NumOfViews,
			// inclusive.
			var lastPos = (MVScreenPosition)CommonConfig.NumOfViews;
			for (var pos = MVScreenPosition.Main; pos <= lastPos; ++pos)
			{
				// Every covered position starts at FHD; the switch below only raises entries to
				// UHD.
				screenMaxResourceMap[pos] = MVResource.FHD;
			}

			switch (CommonConfig.MV4KSupportPosition)
			{
				case MV4KScreenPosition.NONE:
					FSLogger.Error("This is NikeL or KantSU2 model");
					break;

				case MV4KScreenPosition.ALL:
					FSLogger.Error("This is OscarS or OscarP model");
					for (var pos = MVScreenPosition.Main; pos <= lastPos; ++pos)
					{
						screenMaxResourceMap[pos] = MVResource.UHD;
					}
					break;

				case MV4KScreenPosition.TWOSCREEN_RIGHT:
					FSLogger.Error("This is NikeM2 or PontusM model");
					screenMaxResourceMap[MVScreenPosition.Sub1] = MVResource.UHD;
					break;

				case MV4KScreenPosition.TWOSCREEN_LEFT:
					FSLogger.Error("This is AOT model");
					screenMaxResourceMap[MVScreenPosition.Main] = MVResource.UHD;
					break;

				default:
					FSLogger.Error("Invalid");
					break;
			}
		}

		/// <summary>
		/// Positions missing from the map pass both resource checks, because TryGetValue fails and
		/// short-circuits the condition.
		/// </summary>
		public bool IsAppCanBeLaunchedOnScreen(MVScreenPosition pos, string appID)
		{
			FSLogger.Error($"IsAppCanBeLaunchedOnScreen pos:[{pos}] appID:[{appID}]");
			if (pos == MVScreenPosition.INVALID || string.IsNullOrEmpty(appID))
			{
				FSLogger.Error($"ScreenPosition is invalid or AppID is empty");
				return false;
			}

			var appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppMetaData(appID);
			if (appInfo == null)
			{
				FSLogger.Error("Fail to get meta");
				return false;
			}

			MVResource screenResource;
			// Android apps, and this one launcher ID, must meet the configured Android minimum.
			// For example, with a minimum of FHD on an FHD screen, FHD < FHD is false, so the app
			// is allowed.
			if ((appInfo.IsAndroidApp || appID.Equals("com.quavilor.tv.android-launcher"))
				&& screenMaxResourceMap.TryGetValue(pos, out screenResource) && screenResource < GetAndroidAppMinResource())
			{
				FSLogger.Error($"{appID} is Android app. Need to use {GetAndroidAppMinResource()} resource.");
				return false;
			}

			FSLogger.Error("min resource : " + appInfo.MultiviewMinResource);

			// Any MultiviewMinResource text containing "UHD" requires a UHD screen; any other text
			// passes.
			if (appInfo.MultiviewMinResource.Contains("UHD")
				&& screenMaxResourceMap.TryGetValue(pos, out screenResource) && screenResource < MVResource.UHD)
			{
				FSLogger.Error($"{appID} needs {appInfo.MultiviewMinResource} resource. {pos} supports up to {screenResource}");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Any unrecognised configuration value maps to NONE, so the Android check can never block
		/// a launch.
		/// </summary>
		private MVResource GetAndroidAppMinResource()
		{
			switch (CommonConfig.AndroidAppMinResource)
			{
				case MVAndroidAppMinResource.UHD:
					return MVResource.UHD;
				case MVAndroidAppMinResource.FHD:
					return MVResource.FHD;
				default:
					return MVResource.NONE;
			}
		}
	}
}
