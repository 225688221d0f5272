/*
 * Derives per-source device information for SourceManager. It gets a category from the SourceList
 * device type, the MBR activity mode and STB/OTT brand names from the Mbr API, and HDMI connection
 * and CEC detection state from config values. Every platform query runs through FSTimeoutCall.Run,
 * and a false result is handled as a timeout with a fallback value. _SourceCategory and
 * _MbrActivityMode check readyForUse first and return the value already held on the SourceInfo
 * while it is not ready. The HDMI detection helpers chain: _IsHdmiDetected calls
 * _GetHdmiDetectionState, which calls GetHdmiDetectionStateAndSetter to read and split the
 * per-port CEC string.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
	public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
	{
		/// <summary>
		/// Asks SourceList for the device type of this source and MBR activity index, then folds it
		/// into a coarse category. An exception from the query returns Invalid, and an exception in
		/// the switch also yields Invalid. Types not named in the switch, and the group at the end
		/// of it, stay None. For example, a PVRSTB or SatiSTB device type gives CABLE_BOX, and a
		/// DVIPC gives PC.
		/// </summary>
		private SourceCategory _SourceCategory(SourceInfo sourceInfo)
		{
			if (null == sourceInfo)
			{
				throw new global::System.NullReferenceException("sourceInfo is null");
			}

			// Below 1 means the platform data is not ready, so the category already stored on
			// sourceInfo is reused and no query is made.
			if ((int)readyForUse < 1)
			{
				FSLogger.ErrorC("%s1 ===> use previous data [%s2]", s1: FSLogger.GetEnumName(readyForUse), s2: FSLogger.GetEnumName(sourceInfo.SourceCategory));
				return sourceInfo.SourceCategory;
			}

			int deviceType = 0;
			try
			{
				bool result = FSTimeoutCall.Run<object>((o) => {
					Tizen.TV.Service.SourceList.SourceList.GetSourceDeviceType(Convert.ToInt32(sourceInfo.SourceType), out deviceType, Convert.ToInt32(sourceInfo.MbrActivityIndex));
				}, null);
				// On timeout, deviceType is reset to 0 and the method carries on, so 0 goes
				// through the switch like any other value instead of returning early.
				if (false == result)
				{
					FSLogger.ErrorC("Timeout - SourceList.GetSourceDeviceType");
					deviceType = 0;
				}
			}
			catch (Exception exception)
			{
				FSLogger.Exception(exception);
				return Manager.SourceCategory.Invalid;
			}

			FSLogger.InfoC("%s1 - SourceDeviceType : %d1", s1: FSLogger.GetEnumName(sourceInfo.SourceType), d1: deviceType);
			// This Enum.Parse runs outside both try blocks, so any exception it raises leaves the
			// method rather than being logged.
			FSLogger.InfoC("%s1 - SourceDeviceType : %s2", s1: FSLogger.GetEnumName(sourceInfo.SourceType), s2: FSLogger.GetEnumName((DeviceType)Enum.Parse(typeof(DeviceType), deviceType.ToString())));

			SourceCategory category = Manager.SourceCategory.None;
			try
			{
				// Several hardware types share a category: set-top boxes of every kind become
				// CABLE_BOX, and tape and disc players become DISC_PLAYER. The types listed last
				// break without assigning, which keeps them at None.
				switch ((DeviceType)deviceType)
				{
					case DeviceType.CableSTB:
					case DeviceType.SatiSTB:
					case DeviceType.PVRSTB:
					case DeviceType.STB:
						category = Manager.SourceCategory.CABLE_BOX;
						break;
					case DeviceType.Game:
						category = Manager.SourceCategory.GAME_CONSOLE;
						break;
					case DeviceType.PC:
					case DeviceType.DVIPC:
						category = Manager.SourceCategory.PC;
						break;
					case DeviceType.VCR:
					case DeviceType.DVD:
					case DeviceType.BluRay:
					case DeviceType.HDDVD:
					case DeviceType.BDDVR:
						category = Manager.SourceCategory.DISC_PLAYER;
						break;
					case DeviceType.HTS:
						category = Manager.SourceCategory.HOME_THEATER;
						break;
					case DeviceType.OTT:
						category = Manager.SourceCategory.OTT;
						break;
					case DeviceType.AVRCV:
					case DeviceType.Cam:
					case DeviceType.DVI:
					case DeviceType.DVIDevices:
					case DeviceType.TV:
					case DeviceType.IPTV:
						break;
				}
			}
			catch (Exception exception)
			{
				FSLogger.Error(exception);
				category = Manager.SourceCategory.Invalid;
			}

			return category;
		}

		/// <summary>
		/// The result is whatever GetConfigBool writes to isSupported; its return value is not
		/// checked.
		/// </summary>
		private bool _IsMbrSupported()
		{
			bool isSupported;
			FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.MbrSupport, out isSupported);
			FSLogger.DebugC("MBR Support : %s1", s1: isSupported ? "T" : "F");
			return isSupported;
		}

		/// <summary>
		/// Finds the activity mode by scanning the Mbr activity list for the entry whose index
		/// matches sourceInfo.MbrActivityIndex. It returns None for an Invalid index, a timeout, a
		/// null list, no matching entry or any exception. As in _SourceCategory, a not-ready state
		/// returns the stored mode.
		/// </summary>
		private SourceMbrActivityMode _MbrActivityMode(SourceInfo sourceInfo)
		{
			if (null == sourceInfo)
			{
				throw new global::System.NullReferenceException("sourceInfo is null");
			}

			if ((int)readyForUse < 1)
			{
				FSLogger.ErrorC("[%s1] %s2 ===> use previous data [%s3]", s1: FSLogger.GetEnumName(sourceInfo.SourceType), s2: FSLogger.GetEnumName(readyForUse), s3: FSLogger.GetEnumName(sourceInfo.MbrActivityMode));
				return sourceInfo.MbrActivityMode;
			}

			if (SourceMbrActivityIndex.Invalid == sourceInfo.MbrActivityIndex)
			{
				FSLogger.ErrorC("[%s1] Invalid Activity Index", s1: FSLogger.GetEnumName(sourceInfo.SourceType));
				return SourceMbrActivityMode.None;
			}

			try
			{
				Tizen.TV.System.Mbr.ActivityInfo activityInfoList = null;
				bool result = FSTimeoutCall.Run<object>((o) => {
					Tizen.TV.System.Mbr.Mbr.GetActivityInfo(out activityInfoList);
				}, null);
				if (false == result)
				{
					FSLogger.ErrorC("[%s1] Timeout - Mbr.GetActivityInfo", s1: FSLogger.GetEnumName(sourceInfo.SourceType));
					return SourceMbrActivityMode.None;
				}

				if (null == activityInfoList)
				{
					FSLogger.ErrorC("[%s1] activityInfoList is null", s1: FSLogger.GetEnumName(sourceInfo.SourceType));
					return SourceMbrActivityMode.None;
				}

				// The loop is bounded by the reported activityNumber, not by the array length.
				// Both indexes are converted to int because they are compared across different
				// types.
				for (int i = 0; i < activityInfoList.activityNumber; i++)
				{
					if (Convert.ToInt32(activityInfoList.activityInfoUnit[i].activityIndex) == Convert.ToInt32(sourceInfo.MbrActivityIndex))
					{
						// The platform's activityMode value is cast numerically onto
						// SourceMbrActivityMode, so the two enums must share numbering.
						SourceMbrActivityMode mode = (SourceMbrActivityMode)Convert.ToInt32(activityInfoList.activityInfoUnit[i].activityMode);
						FSLogger.InfoC("[%s1] MbrActivityMode : %s2 %d1", s1: FSLogger.GetEnumName(sourceInfo.SourceType), s2: FSLogger.GetEnumName(mode), d1: Convert.ToInt32(mode));
						return mode;
					}
				}
			}
			catch (global::System.NullReferenceException exception)
			{
				// A NullReferenceException here is logged as the Mbr call being unavailable, with
				// only its message, and the method falls through to None.
				FSLogger.ErrorC("[%s1] GetActivityInfo does not exist: %s2", s1: FSLogger.GetEnumName(sourceInfo.SourceType), s2: exception.Message);
			}
			catch (Exception exception)
			{
				FSLogger.Exception(exception);
			}

			return SourceMbrActivityMode.None;
		}

        /// <summary>
        /// Returns null brandName when no activity unit is obtained, whether by timeout, exception
        /// or a null result. Otherwise it returns a two-slot list: slot 0 is for the first device
        /// and slot 1 for the second. Each slot is filled only when that device's type is STB or
        /// OTT. For example, a first device of type STB with a second device of another type gives
        /// [firstBrand, null].
        /// </summary>
        private void _GetBrandNameForSTB(SourceType sourceType, out List<string> brandName)
        {
            Tizen.TV.System.Mbr.ActivityInfoUnit activityInfoUnit = null;
            try
            {
                bool result = FSTimeoutCall.Run<object>((o) => {
                    Tizen.TV.System.Mbr.Mbr.GetActivityInfoBySourceForStb((int)sourceType, out activityInfoUnit);
                }, null);
                if (false == result)
                {
                    FSLogger.ErrorC("Timeout - Mbr.GetActivityInfoBySourceForStb");
                    activityInfoUnit = null;
                }
            }
            catch (global::System.NullReferenceException exception)
            {
                FSLogger.DebugC("Mbr return null: %s1", s1: exception.Message);
                activityInfoUnit = null;
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
                activityInfoUnit = null;
            }
            if (null == activityInfoUnit)
            {
                FSLogger.InfoC("%s1 : No Brand Name", s1: FSLogger.GetEnumName(sourceType));
                brandName = null;
                return;
            }

            // Both slots always exist, so callers can index positions 0 and 1 and test each for
            // null.
            brandName = new List<string>() { null, null };

            if (activityInfoUnit?.firstDeviceType == Tizen.TV.System.Mbr.MbrDeviceType.STB
                || activityInfoUnit?.firstDeviceType == Tizen.TV.System.Mbr.MbrDeviceType.OTT)
            {
                brandName[0] = activityInfoUnit.firstBrand.ToString();
                FSLogger.InfoC("1st Brand: %s1", s1: brandName[0]);
            }

            if (activityInfoUnit?.secondDeviceType == Tizen.TV.System.Mbr.MbrDeviceType.STB
                || activityInfoUnit?.secondDeviceType == Tizen.TV.System.Mbr.MbrDeviceType.OTT)
            {
                brandName[1] = activityInfoUnit.secondBrand.ToString();
                FSLogger.InfoC("2nd Brand: %s1", s1: brandName[1]);
            }
        }

		/// <summary>
		/// Maps HDMI1 through HDMI8 to their connection config keys and treats only the value 1 as
		/// connected. Any other source type returns false without reading config.
		/// </summary>
		private bool _IsHdmiConnected(SourceType sourceType)
		{
			int state;

			switch (sourceType)
			{
				case Common.SourceType.HDMI1:
					FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DeviceHdmi1Connection,    out state);
					break;
				case Common.SourceType.HDMI2:
					FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DeviceHdmi2Connection,    out state);
					break;
				case Common.SourceType.HDMI3:
					FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DeviceHdmi3Connection,    out state);
					break;
				case Common.SourceType.HDMI4:
					FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DeviceHdmi4Connection,    out state);
					break;
				case Common.SourceType.HDMI5:
					FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DeviceHdmi5Connection,    out state);
					break;
                case Common.SourceType.HDMI6:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DeviceHdmi6Connection,    out state);
					break;
                case Common.SourceType.HDMI7:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DeviceHdmi7Connection,    out state);
					break;
				case Common.SourceType.HDMI8:
					FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DeviceHdmi8Connection,    out state);
					break;
				default:
					return false;
			}

			return state == 1;
		}

		/// <summary>
		/// Reads the port's CecDeviceHdmiNInfoVersion3 string and splits it on commas into (first
		/// field, second field). For example, "Name,detected" gives ("Name", "detected"). Non-HDMI
		/// sources and a failed or empty read return false. A string with no comma throws
		/// IndexOutOfRangeException on result[1]. That exception is caught, value stays null and
		/// the method returns false.
		/// </summary>
		internal bool GetHdmiDetectionStateAndSetter(SourceType sourceType, out Tuple<string,string> value)
		{
			value = null;
			FSConfigAdapter.StrKey strKey;

			switch(sourceType)
			{
				case Common.SourceType.HDMI1:
					strKey = FSConfigAdapter.StrKey.CecDeviceHdmi1InfoVersion3;
					break;
				case Common.SourceType.HDMI2:
					strKey = FSConfigAdapter.StrKey.CecDeviceHdmi2InfoVersion3;
					break;
				case Common.SourceType.HDMI3:
					strKey = FSConfigAdapter.StrKey.CecDeviceHdmi3InfoVersion3;
					break;
				case Common.SourceType.HDMI4:
					strKey = FSConfigAdapter.StrKey.CecDeviceHdmi4InfoVersion3;
					break;
				case Common.SourceType.HDMI5:
					strKey = FSConfigAdapter.StrKey.CecDeviceHdmi5InfoVersion3;
					break;
				case Common.SourceType.HDMI6:
					strKey = FSConfigAdapter.StrKey.CecDeviceHdmi6InfoVersion3;
					break;
				case Common.SourceType.HDMI7:
					strKey = FSConfigAdapter.StrKey.CecDeviceHdmi7InfoVersion3;
					break;
				case Common.SourceType.HDMI8:
					strKey = FSConfigAdapter.StrKey.CecDeviceHdmi8InfoVersion3;
					break;
				default:
					return false;
			}

			string concatString;
			// Both a false return from GetConfigStr and an empty string count as failure.
			if (!FSConfigAdapter.GetInstance().GetConfigStr(strKey, out concatString) || string.IsNullOrEmpty(concatString))
			{
				FSLogger.ErrorC("GetConfigStr error - key: %s1", s1: FSLogger.GetEnumName(strKey));
				return false;
			}

			try
			{
				string[] result = concatString.Split(',');
				string osdName = result?[0];
				string detectionState = result?[1];
				value = new Tuple<string,string>(osdName, detectionState);
				FSLogger.DebugC("%s1 Detection State : %s2, %s3", s1: FSLogger.GetEnumName(sourceType), s2: osdName, s3: detectionState);
				// Split never yields null elements, so for a well-formed string this is true
				// whenever both fields were read.
				return (null != osdName && null != detectionState && value != null);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return false;
		}

		/// <summary>
		/// Uses Item1, the first comma-separated field of the CEC string, as the detection state.
		/// It returns true only when the lookup succeeded and that field is non-null.
		/// </summary>
		private bool _GetHdmiDetectionState(SourceType sourceType, out string detectionState)
		{
			detectionState = null;
			try
			{
				Tuple<string,string> value;
				if (GetHdmiDetectionStateAndSetter(sourceType, out value))
				{
					detectionState = value?.Item1;
					FSLogger.DebugC("%s1 Detection State : %s2", s1: FSLogger.GetEnumName(sourceType), s2: detectionState);
					return (null != detectionState);
				}
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return false;
		}

		/// <summary>
		/// True only when that field equals "detected" exactly, since string == is an ordinal,
		/// case-sensitive comparison. Any lookup failure gives false.
		/// </summary>
		private bool _IsHdmiDetected(SourceType sourceType)
		{
			string detectionState;
			if (!_GetHdmiDetectionState(sourceType, out detectionState))
				return false;

			return detectionState == "detected";
		}
	}
}
