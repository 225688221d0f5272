/*
 * Finds PCs through the remote-app Client, keeps a list of known PCs, and persists a PC id/name
 * list as JSON in a vconf device-list value. Init creates the single static client and routes its
 * Found and IncompletedConnection events to the two callbacks passed in.
 * Start/Stop/Update/Remove/Connect then work on that client, and Deinit stops broadcast, unhooks
 * the handlers and disposes it. UpdatePCList copies the client's History into pcList, and the
 * GetEasyConnectionList, ClearEasyConnectionData and UpdateEasyConnectionPCData methods mirror
 * that data into a caller-owned dictionary plus an ordered id list. The vconf methods read,
 * rebuild and write the whole JSON document, with the writers serialized on autolock.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.RemoteApp;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public static class EasyConnectionController
    {
        public delegate void PCFoundCb(in Profile profile);
        public delegate void PCConnectErrorCb();

        public static int GetEasyConnectionCount()
        {
            return pcList.Count;
        }

        /// <summary>
        /// Does nothing on a hotel-profile device or when the default disclaimer is not agreed. The
        /// client is created only while the field is null, so a second Init keeps the first client
        /// and the first pair of callbacks. If the constructor throws, client stays null and a
        /// later Init tries again.
        /// </summary>
        public static void Init(PCFoundCb FoundCb, PCConnectErrorCb ConnectErrorCb)
        {
            FSLogger.Info("Init >> start");

            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.HOTEL_PROFILE) ||
                !SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
            {
                FSLogger.Error("Init error, Hotel TV  or Defaultdisclaimeragree is 0");
                return;
            }

            if (client == null)
            {
                try
                {
                    client = new Client();

                    EasyConnectionPCFoundCb = FoundCb;
                    EasyConnectionPCConnectErrorCb = ConnectErrorCb;

                    // The wrapper lambdas are kept in fields so that Deinit can unsubscribe the
                    // very same delegate instances; a fresh lambda there would not match and the
                    // handlers would stay attached.
                    foundCallback = (in Profile profile) =>
                    {
                        FSLogger.Debug($"EasyConnectionPCFoundCb callback!!");
                        EasyConnectionPCFoundCb(in profile);
                    };

                    errorCallback = reason =>
                    {
                        FSLogger.Debug($"errorCallback callback!! >> {reason.ToString()}");
                        EasyConnectionPCConnectErrorCb();
                    };

                    client.Found += foundCallback;
                    client.IncompletedConnection += errorCallback;
                    client.HostOnlinePresenceChanged += HostOnlinePresenceChanged;
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error($"Init error > {e}");
                }
            }

            FSLogger.Info("Init >> end");
        }

        /// <summary>
        /// Only logs presence changes; no list or UI state is updated from this event.
        /// </summary>
        private static void HostOnlinePresenceChanged(int id, HostOnlinePresenceStatus status)
        {
            FSLogger.Debug($"HostOnlinePresenceChanged STARTED itemId[{id}] isAvailable [{status.ToString()}]");
        }

        /// <summary>
        /// Broadcast is stopped before the handlers are detached and the client disposed. After
        /// client is set to null, every other method here that needs it becomes a logged no-op
        /// until Init runs again.
        /// </summary>
        public static void Deinit()
        {
            FSLogger.Debug("Deinit >> ");

            if (client == null)
            {
                FSLogger.Error("Deinit > client is null");
                return;
            }

            try
            {
                StopFindPC();
                client.HostOnlinePresenceChanged -= HostOnlinePresenceChanged;
                client.IncompletedConnection -= errorCallback;
                client.Found -= foundCallback;
                client?.Dispose();
                client = null;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error($"Deinit error > {e}");
            }
        }

        /// <summary>
        /// Runs synchronously: there is no await, so it behaves like StartFindPC with extra logging
        /// and callers cannot observe completion or exceptions through a Task.
        /// </summary>
        public static async void StartFindPCAsync()
        {
            FSLogger.Debug("[yyj2]StartFindPC");

            StartFindPC();
            FSLogger.Debug("[yyj2]StartFindPC End");

        }

        public static async void StopFindPCAsync()
        {
            FSLogger.Debug("[yyj2]StopFindPC");

            StopFindPC();
            FSLogger.Debug("[yyj2]StopFindPC End");
        }

        /// <summary>
        /// Starts the client's broadcast used to find PCs; found PCs arrive later through the Found
        /// event wired in Init. Exceptions are logged and swallowed.
        /// </summary>
        public static void StartFindPC()
        {
            FSLogger.Debug("StartFindPC >> ");

            if (client == null)
            {
                FSLogger.Error("StartFindPC > client is null");
                return;
            }

            try
            {
                client?.StartBroadcast();
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error($"StartBroadcast error > {e}");
            }
        }

        public static void StopFindPC()
        {
            FSLogger.Debug("StopFindPC >> start");

            if (client == null)
            {
                FSLogger.Error("StopBroadcast > client is null");
                return;
            }

            try
            {
                client?.StopBroadcast();
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error($"StopBroadcast error > {e}");
            }

            FSLogger.Debug("StopFindPC >> end");
        }

        /// <summary>
        /// pcList is cleared before the null check, so with no client the list ends up empty rather
        /// than stale. Each History profile becomes one entry carrying its Id and PCName.
        /// </summary>
        public static void UpdatePCList()
        {
            FSLogger.Debug("UpdatePCList >> ");

            pcList.Clear();

            if (client == null)
            {
                FSLogger.Error("UpdatePCList > client is null");
                return;
            }

            global::System.Collections.ObjectModel.ReadOnlyCollection<Profile> history = client?.History;
            foreach (var profile in history)
            {
                FSLogger.Debug($"UpdatePCList profile.Id : {profile.Id}, profile.PCName : {profile.PCName}");
                EasyConnectionPCData pcInfo = new EasyConnectionPCData();
                pcInfo.pcID = profile.Id;
                pcInfo.username = profile.PCName;
                pcList.Add(pcInfo);
            }
        }

        /// <summary>
        /// Removes the profile from the client's history only; pcList and the vconf list are not
        /// touched, so UpdatePCList or RemoveEcVconf must be called to reflect the change.
        /// </summary>
        public static void RemovePCItem(int pcID)
        {
            FSLogger.Debug($"RemovePCItem >> {pcID}");

            try
            {
                client?.RemoveProfileFromHistory(pcID);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error($"RemoveProfile {pcID} error > {e}");
                return;
            }
        }

        /// <summary>
        /// Returns false only when KPI logging or Connect throws. Connection failures reported
        /// later come through the IncompletedConnection event instead.
        /// </summary>
        public static bool StartEasyConnectionPC(int pcID)
        {
            FSLogger.Debug($"StartEasyConnectionPC >> {pcID}");

            try
            {
                PconTvKPIManager.Instance.CollectKPILogEV002(pcID.ToString());
                client?.Connect(pcID);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error($"StartEasyConnectionPC Connect {pcID} error > {e}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds pcList from history first. An id already in the dictionary has its entry
        /// replaced but keeps its place in dataList; a new id is appended to both collections.
        /// </summary>
        public static void GetEasyConnectionList(ref Dictionary<string, DeviceData> dataDictionary, ref List<string> dataList)
        {
            FSLogger.Debug($"GetEasyConnectionList");

            UpdatePCList();

             foreach (var pcData in pcList)
            {
                DeviceData.CreateDeviceData(out DeviceData data, DEVICE_TYPE.DEVICE_TYPE_EASY_CONNECTION, pcData.username, pcData.pcID.ToString(), pcData.pcID);

                if (dataDictionary.ContainsKey(data.uidata.instancID))
                {
                    dataDictionary[data.uidata.instancID] = data;
                    continue;
                }

                dataDictionary.Add(data.uidata.instancID, data);
                dataList.Add(data.uidata.instancID);
            }
        }

        /// <summary>
        /// Enumerates a copy of the dictionary because removing entries while enumerating the
        /// dictionary itself would throw. Entries are removed by their uidata.instancID from both
        /// collections.
        /// </summary>
        public static void ClearEasyConnectionData(ref Dictionary<string, DeviceData> dataDictionary, ref List<string> dataList)
        {
            foreach (KeyValuePair<string, DeviceData> item in new List<KeyValuePair<string, DeviceData>>(dataDictionary))
            {
                DeviceData data = item.Value;
                if (data.deviceType == DEVICE_TYPE.DEVICE_TYPE_EASY_CONNECTION)
                {
                    string id = data.uidata.instancID;
                    dataDictionary.Remove(id);
                    dataList.Remove(id);
                }
            }
        }


        /// <summary>
        /// An existing entry is updated in place and keeps its list position. A new entry goes
        /// before the first id that is neither a source nor an app. Example: dataList [src1, app1,
        /// x] inserts at index 2, ahead of x. If every id is a source or app, or the list is empty,
        /// it is appended. Every id in dataList must be present in dataDictionary, or the lookup
        /// throws.
        /// </summary>
        public static void UpdateEasyConnectionPCData(ref Dictionary<string, DeviceData> dataDictionary, ref List<string> dataList, string profileName, int id)
        {
            FSLogger.Debug($"UpdateEasyConnectionPCData address {profileName} : {id}");
            string deviceId = "ec" + id.ToString();

            if (dataDictionary.ContainsKey(deviceId))
            {
                dataDictionary[deviceId].pcID = id;
                dataDictionary[deviceId].deviceName = profileName;
                dataDictionary[deviceId].uidata.title = profileName;
            }
            else
            {
                DeviceData.CreateDeviceData(out DeviceData data, DEVICE_TYPE.DEVICE_TYPE_EASY_CONNECTION, profileName, id.ToString(), id);
                dataDictionary.Add(data.uidata.instancID, data);

                if (dataList.Count <= 0)
                {
                    dataList.Add(data.uidata.instancID);
                    return;
                }

                bool bInsert = false;
                for (int i = 0; i < dataList.Count; i++)
                {
                    if(dataDictionary[dataList[i]].deviceType == DEVICE_TYPE.DEVICE_TYPE_SOURCE ||
                        dataDictionary[dataList[i]].deviceType == DEVICE_TYPE.DEVICE_TYPE_APP)
                    {
                        continue; // Source list, App list Position reserved
                    }

                    dataList.Insert(i, data.uidata.instancID);
                    bInsert = true;
                    break;
                }

                if(bInsert == false) // don't have a place to insert it
                {
                    dataList.Add(data.uidata.instancID);
                }
            }
        }
        #region Easyconnection vconf Value
        // format easyconn common format api
        public static void InitPCListVconf(out string initPCList)
        {
            // Builds the default document: an empty easyconn array with count 0.
            var jArray = new JArray();
            jArray.Clear();

            CreatePClistFormat(jArray, out string setOut);
            initPCList = setOut;
            FSLogger.Debug("InitPCListVoncf init : " + initPCList + " -yh1");
        }

        /// <summary>
        /// The flag fields are always written as false and version as the constant shown; only
        /// easyconn and count vary, count being the array length. Formatting.None produces compact
        /// single-line JSON.
        /// </summary>
        public static void CreatePClistFormat(JArray list, out string setData)
        {
            JObject easyConnectionObject = new JObject()
            {
                { "version", "1.0.0" },
                { "dex", false},
                { "remotepc", false},
                { "sourceList", false},
                { "webapp", false},
                { "easyconn", list},
                { "count", list.Count}
            };

            setData = easyConnectionObject.ToString(Formatting.None).ToString();
        }
        #endregion

        #region Internal Format, Device manager -> RemotePC Manager

        /// <summary>
        /// Returns just the easyconn array as JSON text. An empty stored value is replaced by the
        /// default document, giving "[]". The stored text must be a JSON object with an easyconn
        /// key, otherwise parsing or the indexer access fails.
        /// </summary>
        public static void GetPcListVconf(out string pcList)
        {
            string tempPCList;
            SystemConfigUtil.Instance.GetVconfDeviceList(out tempPCList);
            var jsonList = tempPCList;
            FSLogger.Debug("GetPcListVconf call : " + jsonList + " -yh1");

            var tempJObject = new JObject();
            if (jsonList.Length == 0)
            {
                InitPCListVconf(out string outData);
                jsonList = outData;
                FSLogger.Debug("check GetPcListVconf vconf init value : " + jsonList + " -yh1");
            }
            tempJObject = JObject.Parse(jsonList);
            pcList = tempJObject["easyconn"].ToString();
        }

        /// <summary>
        /// An empty stored value yields an empty list; the default document is built but not
        /// parsed. Reading easyconn and its ids happens inside the try, so on failure the ids
        /// collected so far are kept and the error is only logged.
        /// </summary>
        public static void GetIdList(out List<string> idList)
        {
            string tempPCList;
            SystemConfigUtil.Instance.GetVconfDeviceList(out tempPCList);

            var jsonList = tempPCList;
            idList = new List<string>();
            idList.Clear();

            FSLogger.Debug($"idList value : {jsonList}, {jsonList.Length} -yh1");
            if (jsonList.Length == 0)
            {
                InitPCListVconf(out string outdata);
                jsonList = outdata;
                FSLogger.Debug("check idList vconf init value : " + jsonList + " -yh1");
            }
            else
            { 
                var jObject = JObject.Parse(jsonList);
            try
            {
                var ecPCList = jObject["easyconn"].ToString();
                    if (ecPCList != null)
                    {
                        var jArraycList = JArray.Parse(ecPCList);
                        foreach (var list in jArraycList)
                        {
                            idList.Add(list["id"].ToString());
                            FSLogger.Debug($"GetIdList = ec id List : {list} -yh1");
                        }
                    }
            }
            catch (global::System.Exception e)
            {
                    FSLogger.Error(e);
                return;
            }
            }
        }

        /// <summary>
        /// The read-check-write sequence runs under autolock so that it cannot interleave with
        /// RemoveEcVconf, which locks the same object. A duplicate id returns without writing.
        /// </summary>
        public static void SetPClist(int Id, string pcName)
        {
            FSLogger.Debug("SetPClist call : " + pcName + " -yh1");
            var jArray = new JArray();
            lock (autolock)
            {
                GetIdList(out List<string> idList);
                var idCheck = idList.Exists(x => x.Equals(Id.ToString()));
                if (idCheck == true)
                {
                    FSLogger.Debug("SetPClist : already " + pcName + " is exists -yh1");
                    return;
                }

                // The array is rebuilt copying only id and pcName, so any other fields on stored
                // entries are dropped. Example: stored [{"id":3,"pcName":"A"}] and
                // SetPClist(7,"B") write an easyconn array of two entries with count 2.
                GetPcListVconf(out var tempPcList);
                if (tempPcList != null && tempPcList.StartsWith("["))
                {
                    var jArraycList = JArray.Parse(tempPcList);
                    foreach (var list in jArraycList)
                    {
                        jArray.Add(new JObject
                        {
                            {"id" , list["id"] },
                            {"pcName", list["pcName"] },
                        });
                    }
                }
                jArray.Add(new JObject
                {
                    {"id" , Id },
                    {"pcName", pcName },
                });

                CreatePClistFormat(jArray, out string setPcList);
                SystemConfigUtil.Instance.SetVconfDeviceList(setPcList);
            }
        }

        public static void RemoveEcVconf(int pcId)
        {
            FSLogger.Debug($"RemoveEcVconf call : {pcId} -yh1");

            lock (autolock)
            {
                GetIdList(out List<string> findIdList);
                // Matching uses string equality, so only a stored id equal to pcId matches. The
                // first equal id is the one removed. The index found
                // here is reused below as a position in the easyconn array, which only works while
                // GetIdList and GetPcListVconf read the same stored order.
                var removeIndex = findIdList.FindIndex(x => x.Equals(pcId.ToString()));
                if (removeIndex < 0)
                {
                    FSLogger.Info($"[RemoveEcVconf] Can't find the ec-index : {removeIndex}");
                    return;
                }

                // Example: stored ids ["3","7"] and pcId 7 give removeIndex 1; RemoveAt(1) leaves
                // one entry, and the rewritten document has count 1.
                GetPcListVconf(out var nowConfigList);

                if (nowConfigList != null)
                {
                    var jArraycList = JArray.Parse(nowConfigList);

                    jArraycList.RemoveAt(removeIndex);
                    CreatePClistFormat(jArraycList, out string setRemovePCList);
                    SystemConfigUtil.Instance.SetVconfDeviceList(setRemovePCList);
                }
            }
        }
        #endregion

        /// <summary>
        /// Public and mutable, and rebuilt by UpdatePCList; GetEasyConnectionCount reports its size
        /// as of the last rebuild, not the live client history.
        /// </summary>
        public static List<EasyConnectionPCData> pcList = new List<EasyConnectionPCData>();
        /// <summary>
        /// The only Client instance. Null before Init and after Deinit, and the methods that use it
        /// check for that.
        /// </summary>
        private static Client client = null;
        private static PCFoundCb EasyConnectionPCFoundCb = null;
        private static PCConnectErrorCb EasyConnectionPCConnectErrorCb = null;
        private static Client.OnFound foundCallback = null;
        private static Client.OnIncompletedConnection errorCallback = null;
        /// <summary>
        /// Guards only the vconf read-modify-write in SetPClist and RemoveEcVconf; the client and
        /// pcList are not protected by it.
        /// </summary>
        private static readonly object autolock = new object();
    }
}
