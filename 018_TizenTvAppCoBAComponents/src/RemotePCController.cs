/*
 * Mirrors the stored remote PC profiles into the static pcList and uses them for listing, removal
 * and launch. UpdatePCList rebuilds pcList from a new Storage on each call, and GetRemotePCList
 * calls it before turning each profile into a DeviceData entry in the caller's collections. pcList
 * is public and shared, so readers see whatever the latest refresh produced.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Tizen.TV.RemotePC;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// One stored profile; profileID holds the profile's Name, the value passed back for launch and
    /// removal.
    /// </summary>
    public class RemotePCData
    {
        public string profileID = "";
        public string username = "";
        public string host = "";
        public PConScreen.REMOTEPC_TYPE pcType = PConScreen.REMOTEPC_TYPE.NONE;
    }

    public static class RemotePCController
    {
        public static List<RemotePCData> pcList = new List<RemotePCData>();
        public static int GetRemotePCCount()
        {
            return pcList.Count;
        }

        /// <summary>
        /// pcList is cleared first, so it holds only the latest profiles; Protocol.Windows maps to
        /// WIN and every other protocol to MAC.
        /// </summary>
        public static void UpdatePCList()
        {
            pcList.Clear();

            Storage storage = new Storage();
            ReadOnlyCollection<Profile> profiles = storage.Profiles;

            foreach (Profile profile in profiles)
            {
                RemotePCData data = new RemotePCData
                {
                    profileID = profile.Name,
                    username = profile.User,
                    host = profile.Host,
                    pcType = profile.Protocol == Protocol.Windows ? PConScreen.REMOTEPC_TYPE.WIN : PConScreen.REMOTEPC_TYPE.MAC
                };

                pcList.Add(data);
            }

            storage.Dispose();
            storage = null;
        }

        /// <summary>
        /// pcList is not touched here; UpdatePCList must run again to drop the removed profile from
        /// it.
        /// </summary>
        public static void RemovePCItem(string profileId)
        {
            Storage storage = new Storage();
            storage.RemoveProfile(profileId);
            storage.Dispose();
            storage = null;
        }

        /// <summary>
        /// The KPI tag is a type prefix plus the profile ID, e.g. WIN with "Office" gives
        /// "Windows_Office"; for any other type the tag stays empty but is still logged.
        /// </summary>
        public static bool StartRemotePC(PConScreen.REMOTEPC_TYPE pcType, string profileId)
        {
            string kpiPcType = "";
            if (pcType == PConScreen.REMOTEPC_TYPE.WIN)
            {
                kpiPcType = "Windows_" + profileId;
            }
            else if (pcType == PConScreen.REMOTEPC_TYPE.MAC)
            {
                kpiPcType = "Mac_" + profileId;
            }

            PConScreen.PconTvKPIManager.Instance.CollectKPILogEV002(kpiPcType);

            return PConScreen.AppControlUtil.LaunchRemotePCApp(pcType, profileId);
        }

        /// <summary>
        /// Appends to the caller's collections without clearing them; an instance ID already
        /// present is logged and skipped, so dictionary and list stay in step.
        /// </summary>
        public static void GetRemotePCList(ref Dictionary<string, DeviceData> dataDictionary, ref List<string> dataList)
        {
            FSLogger.Debug("GetRemotePCList");

            UpdatePCList();

            foreach (RemotePCData remotePCData in pcList)
            {
                DeviceData.CreateDeviceData(out DeviceData device, DEVICE_TYPE.DEVICE_TYPE_REMOTEPC, remotePCData.username, remotePCData.profileID, 0, remotePCData.pcType, null);

                if (dataDictionary.ContainsKey(device.uidata.instancID))
                {
                    FSLogger.Error($"dataDictionary key : {device.uidata.instancID} is duplicated. skip add item");
                    continue;
                }

                dataDictionary.Add(device.uidata.instancID, device);
                dataList.Add(device.uidata.instancID);
            }
        }
    }
}
