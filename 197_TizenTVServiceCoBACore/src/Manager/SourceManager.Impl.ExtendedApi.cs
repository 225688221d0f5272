/*
 * Extends the partial SourceManager with connection and cable-box checks, and with a step that
 * saves a user's edit of a source entry. The receiver check asks HDMI-CEC, under a 5000 ms
 * timeout, whether only a receiver sits on the source's HDMI port, then refines a positive answer
 * by second-depth availability. The cable-box checks use cached SourceInfo fields until
 * readyForUse reaches ReadyForUse.Source, and recompute category and MBR activity mode after that.
 * The edit step parses a JSON result, pushes name and device type to SourceList, then records the
 * edited device type in previousSourceInfoList under sourceInfoLock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.System.Hdmicec;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
	/// <summary>
	/// This class provides the function of SourceManager
	/// </summary>
	public sealed partial class SourceManager: IConfigStrListener, FSPowerManager.IListener
	{
		/*  [Start] : Extended Api - YouView    */
		private bool _GetReceiverConnectionState(SourceType sourceType, out ReceiverConnectionState connectionState)
		{
			// Any exception sets Unknown and returns false, so callers can tell a failed query
			// from a real state.
			try
			{
				int hdmiPort = SourceTypeConverter.GetHdmiPortIndex(sourceType);
				
				int result = -1;
                // If the CEC query does not finish within 5000 ms, result is forced to -1 and the
                // method still returns true.
                if (!FSTimeoutCall.Run<object>(o => result = HdmiCec.CecIsOnlyReceiverConnected(hdmiPort),
					null, 5000)) 
				{
					FSLogger.ErrorC("Timeout - HdmiCec.CecIsOnlyReceiverConnected");
					result = -1;
				}
				
				// Enum.ToObject does not validate, so any integer, including -1, becomes a
				// ReceiverConnectionState even without a matching named member.
				connectionState = (ReceiverConnectionState)Enum.ToObject(typeof(ReceiverConnectionState), result);

				FSLogger.ErrorC("Receiver Connection State : SourceType [%s1], [%s2]", 
					s1: FSLogger.GetEnumName(sourceType), s2: FSLogger.GetEnumName(connectionState));

				// Any positive value counts as present and is replaced by Detected2nd or Receiver;
				// zero or negative values are returned unchanged.
				if(connectionState > 0) // Exist
				{
					int cd2Available = HdmiCec.CecCheckIsSecondDepthAvailable() ;
					
					FSLogger.ErrorC("CecCheckIsSecondDepthAvailable : %d1", cd2Available);

					if (cd2Available == 1)
					{
						connectionState = ReceiverConnectionState.Detected2nd;
					} 
					else 
					{
						connectionState = ReceiverConnectionState.Receiver;
					}
				}

				return true;
			}
			catch (Exception e)
			{
				connectionState = ReceiverConnectionState.Unknown;
				FSLogger.Exception(e);
				return false;
			}
		}

		private bool _IsCableBox(SourceInfo sourceInfo)
		{
			if (sourceInfo == null)
			{
				FSLogger.ErrorC("SourceInfo is NULL");
				return false;
			}
			else if (readyForUse < ReadyForUse.Source)
			{
				// Before the manager reaches ReadyForUse.Source, category data is not recomputed
				// and the stored fields are used as they are.
				FSLogger.ErrorC("%s1 ===> use previous data [%s2|%s3|%s4]", 
					s1: FSLogger.GetEnumName(readyForUse),
					s2: FSLogger.GetEnumName(sourceInfo.SourceCategory),
					s3: FSLogger.GetEnumName(sourceInfo.MbrActivityIndex),
					s4: FSLogger.GetEnumName(sourceInfo.MbrActivityMode));

				// Cable box if CABLE_BOX, or HOME_THEATER with MbrActivityIndex at least MBR_1 and
				// mode STBHTS; e.g. HOME_THEATER, MBR_1, STBHTS gives true, while an index below
				// MBR_1 gives false whatever the mode.
				return (sourceInfo.SourceCategory == Manager.SourceCategory.CABLE_BOX) || 
					(sourceInfo.SourceCategory == Manager.SourceCategory.HOME_THEATER &&
						((int)sourceInfo.MbrActivityIndex >= (int)SourceMbrActivityIndex.MBR_1 &&
							(sourceInfo.MbrActivityMode == SourceMbrActivityMode.STBHTS)
						)
					);
			}
			else {
				try
				{
					// Same rule as the cached branch, but the category comes from _SourceCategory
					// and the mode from _MbrActivityMode, fetched only when the category and index
					// already qualify.
					SourceCategory sc = _SourceCategory(sourceInfo);
					if (sc == Manager.SourceCategory.CABLE_BOX)
					{
						return true;
					}
					else
					{
						FSLogger.ErrorC("Invalid Source: [%s1] [ORG:%s2]", 
							s1: FSLogger.GetEnumName(sc),
							s2: FSLogger.GetEnumName(sourceInfo.SourceCategory));

						if( sc == Manager.SourceCategory.HOME_THEATER
							&& (int)sourceInfo.MbrActivityIndex >= (int)SourceMbrActivityIndex.MBR_1)
						{
							SourceMbrActivityMode mAM = _MbrActivityMode(sourceInfo);
							if (mAM == SourceMbrActivityMode.STBHTS)
							{
								FSLogger.ErrorC("  But, MBR Activity Mode is [%s1]", s1: FSLogger.GetEnumName(mAM));
								return true;
							}
						}
						return false;
					}
				}
				catch (Exception e)
				{
					// A failure while recomputing is treated as not a cable box.
					FSLogger.Error(e);
					return false;
				}
			}
		}

		private bool _IsLiveTVCableBox(SourceInfo sourceInfo)
		{
			if (sourceInfo == null)
			{
				FSLogger.ErrorC("SourceInfo is NULL");
				return false;
			}

			try
			{
				// Unlike _IsCableBox, there is no readiness check here; the category is always
				// recomputed.
				SourceCategory sc = _SourceCategory(sourceInfo);
				if (sc != Manager.SourceCategory.CABLE_BOX)
				{
					FSLogger.ErrorC("Invalid Source: [%s1] [ORG:%s2]", 
						s1: FSLogger.GetEnumName(sc),
						s2: FSLogger.GetEnumName(sourceInfo.SourceCategory));

					if( sc == Manager.SourceCategory.HOME_THEATER
						&& (int)sourceInfo.MbrActivityIndex >= (int)SourceMbrActivityIndex.MBR_1)
					{
						SourceMbrActivityMode mAM = _MbrActivityMode(sourceInfo);
						if (mAM == SourceMbrActivityMode.STBHTS)
						{
							FSLogger.ErrorC("  But, MBR Activity Mode is [%s1]", s1: FSLogger.GetEnumName(mAM));
							// A HOME_THEATER in STBHTS mode is accepted here without the MBR or
							// provider checks below.
							return true;
						}
					}

					return false;
				}
			}
			catch (Exception e)
			{
				FSLogger.ErrorC("Cannot get SourceCategory: %s1", s1: e.Message);
				return false;
			}

			// Only a recomputed CABLE_BOX reaches here, and it also needs MBR availability or a
			// match with the provider source type.
			if (Singleton<MbrManager>.GetInstance().IsAvailable(sourceInfo.SourceType))
			{
				FSLogger.ErrorC("MBR Available [%s1][SC:%s2]",
					s1: FSLogger.GetEnumName(sourceInfo.SourceType), s2: FSLogger.GetEnumName(sourceInfo.SourceCategory));

				return true; /* Live TV CableBox */
			}

			SourceType msoSourceType;
			// The return value is ignored; only the out value is compared.
			_GetProviderSourceType(out msoSourceType);
			if (sourceInfo.SourceType == msoSourceType)
			{
				FSLogger.ErrorC("MSO Provider Available [%s1][SC:%s2]",
					s1: FSLogger.GetEnumName(sourceInfo.SourceType), s2: FSLogger.GetEnumName(sourceInfo.SourceCategory));

				return true; /* Live TV CableBox */
			}

			FSLogger.ErrorC("Non-MBR or Non-MSO [%s1][SC:%s2]",
				s1: FSLogger.GetEnumName(sourceInfo.SourceType), s2: FSLogger.GetEnumName(sourceInfo.SourceCategory));
			return false;
		}

		private bool _IsValidHdmiSource(SourceType sourceType)
		{
			int port;
			
			// HdmiDeviceCount is a count of ports, not a port index.
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HdmiDeviceCount, out port);

			if (port == 0)
			{
				FSLogger.DebugC("The number of Hdmi is 0");
				return false;
			}

			bool bValid = false;

			switch(sourceType)
			{
				// Only these source types map to an HDMI port; every other type falls to default
				// and yields false.
				case Common.SourceType.HDMI1: case Common.SourceType.HDMI2: case Common.SourceType.HDMI3: case Common.SourceType.HDMI4:
				case Common.SourceType.HDMI1_DVI: case Common.SourceType.EXTERNAL_SOURCE_1PERIOD3:
				case Common.SourceType.EXTERNAL_SOURCE_1PERIOD: case Common.SourceType.EXTERNAL_SOURCE_1PERIOD2:
					int portIndex = SourceTypeConverter.GetHdmiPortIndex(sourceType);
					// Port indices are 1-based; with a count of 3, indices 1 to 3 pass and 4 is
					// rejected.
					if (portIndex >= 1 && portIndex <= port)
					{
						bValid = true;
					}
					break;

				default:
					FSLogger.DebugC("%s1 is not hdmi source!",  s1: FSLogger.GetEnumName(sourceType));
					break;
			}
			

			return bValid;
		}
		/*  [End] : Extended Api - YouView    */

		private bool _SetEditInfoToSourceList(Dictionary<string,string> previousEditPayload, string resultJson)
		{
			// Thrown before the try, so a null payload reaches the caller instead of returning
			// false.
			if (previousEditPayload == null)
			{
				throw new NullReferenceException("previousEditPayload is null");
			}

			// This indexer is outside the try, so a missing "sourceId" key throws to the caller.
			string sourceId = previousEditPayload["sourceId"].ToString();
			// Checked again at the end because the lock is released in between and the entry may
			// be gone by then.
			lock (sourceInfoLock)
			{
				if (previousSourceInfoList.ContainsKey(sourceId) == false)
				{
					FSLogger.ErrorC("SourceID:[%s1] does not exist!!!", s1: sourceId);
					return false;
				};
			}

			try
			{
				JObject resultPayload = JObject.Parse(resultJson);

				string sourceName = resultPayload["sourceName"]?.ToString();
				string deviceType = resultPayload["deviceType"]?.ToString();
				// "index" is required; if it is missing, the null access throws, is caught below
				// and returns false.
				int index = Convert.ToInt32(resultPayload["index"].ToString());
				int sourceType = Convert.ToInt32(previousEditPayload["sourceNumber"].ToString());
				int mbrActivityIndex = Convert.ToInt32(previousEditPayload["mbrIndex"].ToString());

				FSLogger.DebugC("EDIT INFO - SourceName[%s1] DeviceType[%s2] Index[%d1] SourceType[%d2] MbrActivityIndex[%d3]",
					d1: index, d2: sourceType, d3: mbrActivityIndex, s1: sourceName, s2: deviceType);

				// orgDeviceType keeps the null-versus-value difference, used by the test below and
				// stored at the end.
				string orgDeviceType = deviceType;
				if (string.IsNullOrEmpty(deviceType))
				{
					deviceType = Manager.SourceCategory.None.ToString();
				}

				if (string.IsNullOrEmpty(sourceName))
				{
					sourceName = "";
				}

				// An empty device type parses as None; parsing ignores case, and an unknown name
				// throws and returns false.
				SourceCategory sourceCategory = (SourceCategory)Enum.Parse(typeof(SourceCategory), deviceType, true);
				DeviceType deviceTypeID = ConvertSourceCategoryToDeviceType(sourceCategory);

				string previousDeviceType;
				string previousSourceTypeName;
				// A missing key makes the Dictionary indexer throw, so each optional field falls
				// back to a default here.
				try
				{
					previousDeviceType = previousEditPayload["deviceType"];
				}
				catch (Exception e) {
					FSLogger.DebugC("No previous deviceType!!! : %s1", s1: e.Message);
					previousDeviceType = "none";
				}

				try
				{
					previousSourceTypeName = previousEditPayload["sourceTypeName"];
				}
				catch (Exception e) {
					FSLogger.DebugC("No previous sourceTypeName!!! : %s1", s1: e.Message);
					previousSourceTypeName = "";
				}

				SourceInfo sourceInfo;
				GetSourceInfo(sourceId, out sourceInfo);
				// The edit name is cleared when the result has no deviceType and the name equals
				// the previous source type name, or when index is -1 and the source has no
				// detected name.
				if ( (orgDeviceType == null && previousSourceTypeName == sourceName)
					||  ( (index == -1) && (String.IsNullOrEmpty(sourceInfo.DetectedName)) )
					)
				{
					FSLogger.InfoC("Original Source was selected:[%s1] => Do NOT Set EditName", s1: sourceName);
					sourceName = "";
				}

				{
					string previousSourceName;
					try {
						previousSourceName = previousEditPayload["sourceName"];
					}
					catch (Exception e) {
						FSLogger.DebugC("No previous sourceName!!! : %s1", s1: e.Message);
						previousSourceName = "NONE";
					}

					// A timeout is only logged; the device type step still runs.
					if (!FSTimeoutCall.Run<object>(o => {
							FSLogger.DebugC("Set Source Edit Name - prev:[%s1]   new:[%s2]", s1: previousSourceName, s2: sourceName);
							SourceList.SourceList.SetSourceEditName(sourceType, sourceName, mbrActivityIndex);
						},
						null, 5000))
					{
						FSLogger.ErrorC("Timeout - SourceList.SetSourceEditName");
					}
				}

				FSLogger.DebugC("Set Source Device Type - prev:[%s1]   new:[%s2]", s1: previousDeviceType, s2: deviceType);
				// The device type is written only if a previous one existed or index is positive;
				// e.g. no previous key with index 0 skips it.
				if( !previousDeviceType.Equals("none") || index>0)
				{
					if (!FSTimeoutCall.Run<object>(o => {
							FSLogger.DebugC("SetSourceDeviceType");
							SourceList.SourceList.SetSourceDeviceType(sourceType, (int)deviceTypeID, mbrActivityIndex);
						},
						null, 5000))
					{
						FSLogger.ErrorC("Timeout - SourceList.SetSourceDeviceType");
					}
				}

				lock (sourceInfoLock)
				{
					if (previousSourceInfoList.ContainsKey(sourceId) == true)
					{
						// Stores the raw device type from the result, possibly null, not the None
						// default used for parsing.
						previousSourceInfoList[sourceId].EditDeviceType = orgDeviceType;
					}
					else
					{
						FSLogger.ErrorC("SourceID:[%s1] does not exist!!!", s1: sourceId);
						return false;
					}
				}
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
				return false;
			}
			// Returns true even if either SourceList call timed out.
			return true;
		}


	}
}
