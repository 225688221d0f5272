/*
 * Builds the list of component ids to cache for the screen from the work-mode and video-mode
 * flags, the login state and device feature support. Each check only appends, so the list order
 * follows the order of the checks.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
	public class CompWorkModeCache : ComponentCache
	{
		public override bool GetItems(out string[] items)
		{
			List<string> componentCache = new List<string>();
			if (ResourcePConScreen.workMode)
			{
				FSLogger.Info("GetItems : pconscreentopbanner");	
				componentCache.Add("d/pconscreentopbanner");
			}
			if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.COMMUNICATION))
			{
				FSLogger.Info("GetItems : device");
				componentCache.Add("d/pconscreen@device");
			}
			// In work mode, the app entries below are gated by login rules. Outside work mode,
			// service and web are always added.
			if (ResourcePConScreen.workMode){
				FSLogger.Info("GetItems : workmode");	
				// Entries are added unless login is enforced with SSO support while no account is
				// logged in, and an agreed default disclaimer lifts that block. For example,
				// logged out, SSO supported, login enforced and disclaimer not agreed gives no
				// entries here.
				if (!(!ResourcePConScreen.isAccountLogin && SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.SSO) && SystemConfigUtil.Instance.IsEnforceLogin()) || SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
				{
					if(SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.ALL_APPS))
					{
						FSLogger.Info("GetItems : communication, web, service, welrolor.bottom");
						componentCache.Add("d/pconscreen@communication");
						componentCache.Add("d/pconscreen@web");
						componentCache.Add("d/pconscreen@service");
						componentCache.Add("s/welrolor.bottom");
					}
					else
					{
						FSLogger.Info("GetItems : service");
						componentCache.Add("d/pconscreen@service");
					}
				}
			} else {
				FSLogger.Info("GetItems : Not workmode");
				componentCache.Add("d/pconscreen@service");
				componentCache.Add("d/pconscreen@web");
			}
			// The video tile needs COMMUNICATION and VIDEO_CALL support plus video mode, whatever
			// the work mode.
			if(SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.COMMUNICATION) && ResourcePConScreen.videoMode
				&& SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.VIDEO_CALL))
			{
				FSLogger.Info("GetItems : video");
				componentCache.Add("d/pconscreen@video");
			}
			// Returns true in every case, even when the list is empty.
			items = componentCache.ToArray();
			return true;
		}
	}
}
