/*
 * Holds a set of per-type item counters that start at zero, and two static calls that switch the
 * screen picture on or off through the device power service.
 */
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using Tizen.TV.System.DeviceTracker;
using LitJson;


namespace Tizen.TV.Service.MyContents
{
	public class EditCountParam
	{
		public int totalCount;
		public int folderCount;
		public int upperFolderCount;
		public int imagecount;
		public int musiccount;
		public int recordcount;
		public int scsacount;
		public int uhdcount;
		public int videocount;
		public int emptycount;
		public int video360count;
		public int image360count;

		public EditCountParam(){
			totalCount = 0;
			folderCount = 0;
			upperFolderCount = 0;
			imagecount = 0;
			musiccount = 0;
			recordcount = 0;
			scsacount = 0;
			uhdcount = 0;
			videocount = 0;
			emptycount = 0;
			video360count = 0;
			image360count = 0;
		}
	}

	public class MCSealStaticApi
	{
		public static void SetPictureNormal()
		{
			MCLogger.E(" to set picture normal");
			// Normal is the picture-on state.
			Deviced.DevicePowerSetState(PowerState.Normal, 1);
		}

		/// <summary>
		/// Both setters log at error level and pass the same second argument; only the requested
		/// power state differs.
		/// </summary>
		public static void SetPictureOff()
		{
			MCLogger.E(" to set picture off");
			Deviced.DevicePowerSetState(PowerState.DEVICE_SCREEN_OFF, 1);
		}
	}
}
