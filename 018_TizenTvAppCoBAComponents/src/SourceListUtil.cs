/*
 * Keeps the PC-on-screen source list in a vconf value as JSON and keeps it in step with the source
 * manager. GetPcSourceListVonf reads and parses the stored JSON. On first use it creates an empty
 * layout, and it rewrites entries that lack the type fields. SetPcSourceIdVconf, SetAddPcSourceBG
 * and RemovePcSourceIdVconf each read the list, edit it and write it back through SaveSrcListVconf
 * under one lock. Once SetSourceListChangedCallback has registered with SourceManager, each
 * removed source is dropped from the stored list and handed to the caller's remove handler, and
 * the platform source list is refreshed. Other helpers split "prefix@id" component IDs, look up
 * source titles and send KPI logs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Single instance reached through Instance; the private constructor keeps callers from
    /// creating others.
    /// </summary>
    public class SourceListUtil
    {
        private static readonly object _lock = new object();
        private static SourceListUtil instance;
        /// <summary>
        /// Holds the exact delegate passed to RegisterEventHandler so that
        /// UnsetSourceListChangedCallback can unregister the same object.
        /// </summary>
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        /// <summary>
        /// Delegate for removing an item.
        /// </summary>
        /// <param name="key">Key of the item to remove.</param>
        /// <param name="removeTileFunction">Function to remove a tile.</param>
        /// <returns>True if the item is removed successfully, otherwise false.</returns>
        public delegate bool RemoveItemHandler(string key, Action<string, DeviceData> removeTileFunction = null);

        /// <summary>
        /// Gets the singleton instance of SourceListUtil.
        /// </summary>
        public static SourceListUtil Instance
        {
            get
            {
                // Double-checked locking: the outer null test skips the lock once the instance
                // exists, and the inner test stops two threads that both passed the outer test
                // from each creating an instance.
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new SourceListUtil();
                        }
                    }
                }
                return instance;
            }
        }

        private SourceListUtil()
        {

        }
        /// <summary>
        /// Caller-supplied handler, invoked from OnSourceListChangedEvent for each removed source
        /// that was also found in the stored list; it stays null until SetSourceListChangedCallback
        /// runs.
        /// </summary>
        private RemoveItemHandler RemoveItem = null;

        /// <summary>
        /// Serialises the read-modify-write cycles on the stored source list. C# lock is re-entrant
        /// on the same thread, so SetPcSourceIdVconf can hold it and still call
        /// GetPcSourceListVonf, which may enter SetTypeForSrclistVonf and take it again.
        /// </summary>
        private readonly object autolock = new object();

        /// <summary>
        /// Guards against registering OnSourceListChangedEvent twice;
        /// UnsetSourceListChangedCallback clears it.
        /// </summary>
        private bool isCBRegistered = false;

        /// <summary>
        /// Called when source list is changed.
        /// </summary>
        /// <param name="sender">Object that invoked this event.</param>
        /// <param name="e">Event args including type of change content (add/rm/clear).</param>
        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.Info("Called");
            // A null argument carries no lists, so the event is ignored.
            if (null == e)
            {
                return;
            }

            try
            {
                // Added sources are only logged; entries are added to the stored list through
                // SetPcSourceIdVconf or SetAddPcSourceBG instead.
                foreach (var item in e.addedList)
                {
                    FSLogger.Info("[dev]addedList item : " + item);
                }

                // Set once the caller's handler reports success for any removal, so the source
                // list is refreshed at most once per event however many items were removed.
                bool isDeletedItem = false;
                foreach (var item in e.removedList)
                {
                    FSLogger.Info("[dev]removed item : " + item);
                    // The handler runs only for IDs that were present in the stored list.
                    // RemovePcSourceIdVconf matches by substring, so a bare removed ID such as
                    // "pc__c&1" still finds "device.pconscreen@pc__c&1".
                    if (RemovePcSourceIdVconf(item))
                    {
                        if (RemoveItem(item))
                        {
                            isDeletedItem = true;
                        }
                    }
                }

                if (isDeletedItem)
                {
                    FSLogger.Info("[dev] isDeletedItem is true");
                    Singleton<PSSourceListManager>.GetInstance().UpdateSourceList();
                }
            }
            catch (Exception ex)
            {
                // An exception stops processing of the rest of the removed list and is only
                // logged, so it never propagates to the event source.
                FSLogger.Info("error:" + ex.Message);
            }

        }

        /// <summary>
        /// Sets a callback for source list changed event.
        /// </summary>
        /// <param name="removeFunction">Function to remove an item in the source list.</param>
        public void SetSourceListChangedCallback(RemoveItemHandler removeFunction)
        {
            // A second call while registered returns here and leaves the first remove handler in
            // place.
            if (isCBRegistered == true)
            {
                return;
            }

            FSLogger.Info("Called");
            // RemoveItem is set before registering so that it is in place for the first event
            // handled.
            RemoveItem = removeFunction;
            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);
            isCBRegistered = true;
        }

        /// <summary>
        /// Removes the registered callback for source list changed event.
        /// </summary>
        public void UnsetSourceListChangedCallback()
        {
            // Unregisters the same delegate stored at registration; RemoveItem is left as it is
            // and is replaced on the next SetSourceListChangedCallback.
            SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
            delegateSourceListChangedEvent = null;
            isCBRegistered = false;
        }
        private const int MAX_NUM_OF_LAUNCHERS = 40;

        /// <summary>
        /// Gets PC source list.
        /// </summary>
        /// <param name="deviceDataList">PC source list.</param>
        public void GetPcSourceList(out List<string> deviceDataList)
        {
            FSLogger.Info("Called");

            // The out list is created before the lookup, so callers get an empty list rather than
            // null when nothing matches or the loop throws.
            deviceDataList = new List<string>();
            Dictionary<string, SourceInfo> srcInfoList;
            SourceManager.GetInstance().GetCurrentSourceInfoList(out srcInfoList);

            try
            {
                // Keeps only the keys of entries whose category is REMOTE_PC; an exception
                // part-way through leaves the keys collected so far in the list.
                foreach (KeyValuePair<string, SourceInfo> entry in srcInfoList)
                {
                    if (entry.Value.SourceCategory == SourceCategory.REMOTE_PC)
                    {
                        FSLogger.Debug("[dev] getsource, " + entry.Value.DetectedName + ", " + entry.Value.EditName + ", " + entry.Key);
                        deviceDataList.Add(entry.Key);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Info("error:" + ex.Message);
            }
        }

        /// <summary>
        /// Gets source component ID from the app control event arguments.
        /// ex)DEVICE_ID;OS_TYPE;REMOTE_PC_TYPE
        /// </summary>
        /// <param name="e">App control event arguments.</param>
        /// <param name="srcCompId">Source component ID.</param>
        /// <returns>True if the source component ID is obtained successfully, otherwise false.</returns>
        public bool GetSourceCompID(AppControlEventArgs e, out string srcCompId)
        {
            srcCompId = "";
            // Returns false when the key is absent; a found value is passed back as it is, without
            // being split into its parts.
            if (e.control.TryGetValue("addedSourceComponentId", out srcCompId))
            {
                FSLogger.Debug(">>OnAppControlReceived : value = " + srcCompId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds enum value from string.
        /// </summary>
        /// <typeparam name="Source">Enum type.</typeparam>
        /// <param name="str">String value.</param>
        /// <returns>Enum value.</returns>
        public Source FindEnumValue<Source>(string str)
        {
            FSLogger.Debug(string.Format("str : {0} , typeof(Source) : {1}", str, typeof(Source)));
            // Parsing ignores case, so a name in any letter case matches the enum member. An
            // unknown name makes Enum.Parse throw, which GetSrcTitle catches.
            var result = (Source)Enum.Parse(typeof(Source), str, true);
            FSLogger.Debug(string.Format("result : {0}", result));
            return result;
        }        

        /// <summary>
        /// Gets source title.
        /// </summary>
        /// <param name="srcId">Source id.</param>
        /// <param name="srcTitle">Source title.</param>
        /// <returns>True if the source title is obtained successfully, otherwise false.</returns>
        public bool GetSrcTitle(string srcId, out string srcTitle)
        {
            // Default title, kept when the platform source list is empty.
            srcTitle = "PC";
            try
            {
                Tizen.TV.Broadcast.TVService.Types.Source curSrcId = new Tizen.TV.Broadcast.TVService.Types.Source();
                // srcId must be a member name of the TV service Source enum; its integer value is
                // what gets matched against sourceType below.
                curSrcId = FindEnumValue<Tizen.TV.Broadcast.TVService.Types.Source>(srcId);
                FSLogger.Debug(string.Format(">> <int>curSrcId : {0} -dv1", (int)curSrcId));

                List<Tizen.TV.Service.SourceList.SourceItem> sourceTables = new List<Tizen.TV.Service.SourceList.SourceItem>();
                Tizen.TV.Service.SourceList.SourceList.GetSourceList(out sourceTables);
                // An empty platform list counts as a failure but still yields the "PC" title,
                // unlike the exception path.
                if (sourceTables.Count <= 0)
                {
                    FSLogger.Error("GetSourceList returns empty list");
                    srcTitle = "PC";
                    return false;
                }

                Tizen.TV.Service.SourceList.SourceItem sourceItem = null;
                // Takes the first entry whose sourceType equals the enum's integer value; that
                // entry's edited name becomes the title.
                sourceItem = sourceTables.Find(item => item.sourceType == (int)curSrcId);

                FSLogger.Debug(string.Format(">> current sourceType : {0},  editName :  {1} -dv1", sourceItem.sourceType, sourceItem.editName));
                srcTitle = sourceItem.editName;
                return true;
            }
            catch (Exception e)
            {
                // Every failure ends here with a null title and false. That includes an unknown
                // srcId and a lookup that found no entry, which makes the access on sourceItem
                // throw.
                FSLogger.Error(e.Message);
                srcTitle = null;
                return false;
            }
        }

        /// <summary>
        /// Gets source list from vconf.
        /// </summary>
        /// <param name="dataDictionary">Device data dictionary.</param>
        /// <param name="dataList">Device data list.</param>
        /// <returns>Number of items in the source list.</returns>
        public int GetSourceList(ref Dictionary<string, DeviceData> dataDictionary, ref List<string> dataList)
        {
            List<string> sourceSrcIds;
            // Reading the stored IDs may itself create or rewrite the stored value on first use.
            GetPcSourceListVonf(out sourceSrcIds);
            // The returned count starts from every stored ID and drops one for each ID without an
            // '@' part; duplicates skipped below are not subtracted. Example: three stored IDs,
            // one of them without '@', return 2, even if another is then skipped as a duplicate
            // key.
            int pcSrctCnt = sourceSrcIds.Count;
            if (sourceSrcIds.Count == 0)
            {
                FSLogger.Debug("[dev]item count 0");
                return pcSrctCnt;
            }

            foreach (string srcId in sourceSrcIds)
            {
                FSLogger.Debug("[dev]GetSourceList : srcId : " + srcId);

                //*) verify valid Source Id
                string sourceTableId;
                SplitSourceID(out sourceTableId, srcId);
                if (String.IsNullOrEmpty(sourceTableId))
                {
                    // The guard keeps the count from going below zero.
                    if (pcSrctCnt > 0)
                    {
                        pcSrctCnt--;
                        FSLogger.Info("[dev]removed pcSrctCnt : " + pcSrctCnt.ToString());
                    }
                    continue;
                }
                FSLogger.Debug("[dev]GetSourceList : ID : " + sourceTableId);

                DeviceData sourceItem;
                // The title is null here; CreateSourceData is the path that looks a title up.
                DeviceData.CreateDeviceData(out sourceItem, DEVICE_TYPE.DEVICE_TYPE_SOURCE,
                                        null, srcId, 0, REMOTEPC_TYPE.REMOTEPC_TYPE_NONE);

                // Keys already in the dictionary, whether from this call or an earlier one, are
                // neither replaced nor appended to dataList, so the dictionary and the list stay
                // in step.
                if (dataDictionary.ContainsKey(sourceItem.uidata.instancID))
                {
                    FSLogger.Error("dataDictionary key : " + sourceItem.uidata.instancID + " is duplicated. skip add item");
                    continue;
                }
                dataDictionary.Add(sourceItem.uidata.instancID, sourceItem);
                dataList.Add(sourceItem.uidata.instancID);
            }
            return pcSrctCnt;
        }

        /// <summary>
        /// Splits source ID.
        /// InstanceId : "device.pconscreen@pc__c&1" -> "pc__c&1"
        /// </summary>
        /// <param name="sourceTileID">Source tile ID.</param>
        /// <param name="sourceInstanceId">Source instance ID.</param>
        public void SplitSourceID(out string sourceTileID, string sourceInstanceId)
        {
            // The result stays empty when there is no '@'. With more than one '@', only the text
            // between the first and second is returned, e.g. "a@b@c" gives "b".
            sourceTileID = "";
            var tokens = sourceInstanceId.Split(new Char[] { '@' });
            if (tokens.Length < 2)
            {
                FSLogger.Error("length of the IDs is less than 2, return false");
                return;
            }
            sourceTileID = tokens[1];
            return;
        }

        /// <summary>
        /// Creates source data.
        /// </summary>
        /// <param name="data">Source data.</param>
        /// <param name="sourceInstanceId">Source instance ID.</param>
        /// <param name="sourceTileID">Source tile ID.</param>
        public void CreateSourceData(out DeviceData data, string sourceInstanceId, string sourceTileID)
        {
            data = null;
            string title;
            // The success flag is ignored. The title is the found edit name, "PC" when the
            // platform list is empty, or null after an exception.
            GetSrcTitle(sourceTileID, out title);
            DeviceData.CreateDeviceData(out data, DEVICE_TYPE.DEVICE_TYPE_SOURCE, title, sourceInstanceId, 0, REMOTEPC_TYPE.REMOTEPC_TYPE_NONE);
        }

        /// <summary>
        /// Sends KPI for source.
        /// </summary>
        /// <param name="instanceID">Instance ID.</param>
        /// <param name="componentID">Component ID.</param>
        public void SendKPIForSource(string instanceID, string componentID)
        {
            // Only children of the "device" instance are logged, and the two pconscreen edit
            // components are excluded.
            if (instanceID.Equals("device"))
            {
                FSLogger.Debug("OnAddChild device InstanceID : " + instanceID + ", comp.InstanceID : " + componentID);
                if (componentID.Equals("d/pconscreen.edit") || componentID.Equals("d/pconscreen.tv.edit"))
                {
                    return;
                }
                else if (componentID.Contains("HDMI") || componentID.Contains("USB_C") || componentID.Contains("DISPLAYPORT"))
                {
                    // The KPI value is the part after the first '@' of a component ID containing
                    // HDMI, USB_C or DISPLAYPORT.
                    string[] tokens = componentID.Split(new char[] { '@' });
                    string sourceInstanceId = tokens[1];
                    PconTvKPIManager.Instance.CollectKPILogEV002(sourceInstanceId);
                }
                // This is a separate if rather than another else-if, so an ID matching both a
                // source keyword and "webapp" logs twice. Web apps log their title rather than
                // their ID.
                if (componentID.Contains("webapp"))
                {
                    string[] tokens = componentID.Split(new char[] { '@' });
                    string webAppInstanceId = tokens[1];
                    string curWebAppTitle;
                    WebappListUtil.Instance.GetWebAppTitle(webAppInstanceId, out curWebAppTitle);
                    PconTvKPIManager.Instance.CollectKPILogEV002(curWebAppTitle);
                }
            }
        }

        /// <summary>
        /// Initializes source list vconf.
        /// </summary>
        /// <param name="initVal">Initial source list value.</param>
        public void InitSourceListVoncf(out string initVal)
        {
            FSLogger.Debug("InitSourceListVoncf call -dv1");

            // Building and storing the empty value under autolock keeps a concurrent editor from
            // writing between the two steps.
            lock (autolock)
            {
                VconfAppListUtil.InitAppListVoncf(out initVal);

                SystemConfigUtil.Instance.SetVconfSourceList(initVal);
            }
        }

        /// <summary>
        /// Get vconf source list
        /// </summary>
        /// <param name="srcList">Vconf value to get</param>
        public void GetPcSourceListVonf(out List<string> srcList)
        {
            // SystemConfigUtil supplies the raw JSON text; an empty string means the value has not
            // been written yet.
            SystemConfigUtil.Instance.GetVconfSourceList(out var strVal);
            string jsonDataLayerGet = strVal;

            FSLogger.Debug("GetPcSourceList call : " + jsonDataLayerGet + " -dv1");

            // On first use the empty layout from VconfAppListUtil is stored and used, so the parse
            // below sees that layout instead of an empty string.
            if (jsonDataLayerGet.Length == 0)
            {
                string initAppList;
                InitSourceListVoncf(out initAppList);
                jsonDataLayerGet = initAppList;
                FSLogger.Debug("check SrcList vconf init value : " + jsonDataLayerGet + " -dv1");
            }

            JObject masterLayer = JObject.Parse(jsonDataLayerGet);
            srcList = new List<string>();
            srcList.Clear();

            try
            {
                //get PconScreen source list
                string jsonData = masterLayer["app_layer"]["list"].ToString();
                // JToken.ToString formats with indentation, so a typed entry shows as "t": "src"
                // and the substring tests below find it. An empty list "[]" fails the test and is
                // rewritten on every read.
                if (jsonData != null)
                {
                    if (!jsonData.Contains("\"t\":") || !jsonData.Contains("src"))
                    {
                        // The rewrite stores type fields for later reads. This call still returns
                        // IDs from the value parsed above, and the rewrite keeps their
                        // component_id entries unchanged.
                        SetTypeForSrclistVonf(jsonDataLayerGet);

                        FSLogger.Debug("There is no type value in sourceList vconf, set it again! -dv1");
                    }

                    FSLogger.Debug("GetPcSourceList = jsonData11 : " + jsonData + " -dv1");
                    JArray srclistLayer = JArray.Parse(masterLayer["app_layer"]["list"].ToString());
                    foreach (var item in srclistLayer)
                    {
                        // Only component_id is returned, in stored order, so index 0 is the ID
                        // most recently added by SetPcSourceIdVconf.
                        srcList.Add(item["component_id"].ToString());
                        FSLogger.Debug(String.Format("GetPcSourceList = PC Source List : {0} -dv1", item));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors after the parse are logged, and srcList keeps the IDs read so far.
                FSLogger.Error(ex);
            }
        }

        /// <summary>
        /// Sets the type values of the source list vconf.
        /// </summary>
        /// <param name="vconfVal">Vconf value to set</param>
        public void SetTypeForSrclistVonf(string vconfVal)
        {
            FSLogger.Debug("SetTypeForSrclistVonf call : id = " + vconfVal + " -dv1");

            lock (autolock)
            {
                try
                {
                    // Rebuilds every entry from its component_id: the text after '@' becomes the
                    // id, preloading is false, the type is "src", and src is the source type
                    // number from SourceManager.
                    JObject masterLayer = JObject.Parse(vconfVal);
                    JArray srclistLayer = JArray.Parse(masterLayer["app_layer"]["list"].ToString());
                    JArray reWriteList = new JArray();
                    foreach (var item in srclistLayer)
                    {
                        string[] tokens = item["component_id"].ToString().Split(new Char[] { '@' });
                        SourceInfo sourceInfo;

                        // An entry without source info makes the access below throw; the catch
                        // then leaves the stored value unchanged.
                        SourceManager.GetInstance().GetSourceInfo(tokens[1], out sourceInfo);
                        int sourceType = (int)sourceInfo.SourceType;

                        reWriteList.Add(new JObject(
                            new JProperty("id", tokens[1]),
                            new JProperty("preloading", false),
                            new JProperty("component_id", item["component_id"]),
                            new JProperty("t", "src"),
                            new JProperty("src", sourceType.ToString())
                        ));
                    }

                    string vConfValue;
                    VconfAppListUtil.CreateVconfFormat(reWriteList, out vConfValue);
                    SystemConfigUtil.Instance.SetVconfSourceList(vConfValue);
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                    FSLogger.Debug("SourceManager is not ready : SetTypeForSrclistVonf skipped! -dv1");
                }
            }
        }

        /// <summary>
        /// Set addPcSource id.
        /// </summary>
        /// <param name="componentId">Component ID to set</param>
        public void SetAddPcSourceBG(string componentId)
        {
            FSLogger.Debug("SetAddPcSourceBG call : " + componentId + " -dv1");

            lock (autolock)
            {
                // Reading and writing inside one lock keeps two concurrent adds from both reading
                // the old list and overwriting each other.
                GetPcSourceListVonf(out var srcIdList);

                //check is exists
                bool isExists = srcIdList.Exists(x => x.Equals(componentId));
                // Exact string match, unlike the substring match used for removal.
                if (isExists)
                {
                    FSLogger.Debug("SetAddPcSourceBG : already " + componentId + " is exists -dv1");
                    return;
                }
                // Appended at the end, whereas SetPcSourceIdVconf puts new IDs first.
                srcIdList.Add(componentId);
                SaveSrcListVconf(srcIdList);
            }
        }

        /// <summary>
        /// Set addPcSource id.
        /// </summary>
        /// <param name="componentId">Component ID to set</param>
        public void SetPcSourceIdVconf(string componentId)
        {
            FSLogger.Debug("SetPcSourceIdVconf call : " + componentId + " -dv1");

            lock (autolock)
            {
                //Get current tileinfo from vconf
                GetPcSourceListVonf(out var srcIdList);

                //check is exists
                bool isExists = srcIdList.Exists(x => x.Equals(componentId));
                if (isExists)
                {
                    FSLogger.Debug("SetPcSourceId : already " + componentId + " is exists -dv1");
                    return;
                }

                // Both branches put the ID at index 0; the Count test only chooses Add for an
                // empty list over Insert.
                if (srcIdList.Count == 0)
                {
                    srcIdList.Add(componentId);
                }
                else
                {
                    srcIdList.Insert(0, componentId);
                }
                SaveSrcListVconf(srcIdList);
            }
        }

        /// <summary>
        /// Removes PC source ID vconf.
        /// </summary>
        /// <param name="srcItem">Source item.</param>
        /// <returns>True if the PC source ID is removed successfully, otherwise false.</returns>
        public bool RemovePcSourceIdVconf(string srcItem)
        {
            FSLogger.Debug("RemovePcSourceIdVconf call : " + srcItem + " -dv1");

            lock (autolock)
            {
                //Get current tileinfo from vconf
                GetPcSourceListVonf(out var srcIdList);
                // Substring match where the first hit wins. Removing "pc__c&1" matches
                // "device.pconscreen@pc__c&1", and only one entry is removed per call.
                int nIndex = srcIdList.FindIndex(x => x.Contains(srcItem));

                FSLogger.Debug($"check nIndex : {nIndex} -dv1");

                if (nIndex < 0)
                {
                    FSLogger.Info($"[RemovePcSourceIdVconf] Can't find the index : {nIndex}");
                    // False tells OnSourceListChangedEvent not to call the remove handler.
                    return false;
                }

                //remove tile
                srcIdList.RemoveAt(nIndex);
                // Saving may drop further entries whose source info is missing.
                SaveSrcListVconf(srcIdList);

                return true;
            }
        }

        /// <summary>
        /// Saves source list vconf.
        /// </summary>
        /// <param name="sList">Source list.</param>
        public void SaveSrcListVconf(List<string> sList)
        {
            FSLogger.Debug("SaveSrcListVconf call : sList[0] -dv1");

            JArray jArrayInstaceIDList = new JArray();
            foreach (var item in sList)
            {
                //key ex) "source.pconscreen@wifi__541531d9dc9fc70b5417859fe2c2e7b56ab36ec8657353e34926af576090238b"
                string[] tokens = item.Split(new Char[] { '@' });
                SourceInfo sourceInfo;

                SourceManager.GetInstance().GetSourceInfo(tokens[1], out sourceInfo);
                // Sources the manager no longer knows are dropped, so the saved list can come out
                // shorter than sList.
                if (sourceInfo == null)
                {
                    FSLogger.Error("sourceInfo is null : skip add soruce item >> " + item);
                    continue;
                }
                int sourceType = (int)sourceInfo.SourceType;

                // Same entry shape that SetTypeForSrclistVonf writes, including "t" and "src", so
                // GetPcSourceListVonf will not rewrite it again.
                JObject InstaceIDTitle = new JObject(
                    new JProperty("id", tokens[1]),
                    new JProperty("preloading", false),
                    new JProperty("component_id", item),
                    new JProperty("t", "src"),
                    new JProperty("src", sourceType.ToString())
                );
                jArrayInstaceIDList.Add(InstaceIDTitle);
                FSLogger.Info("SetPcSourceIdVconf : curSrcList = " + item);
            }

            string vConfValue;
            VconfAppListUtil.CreateVconfFormat(jArrayInstaceIDList, out vConfValue);
            // The whole stored value is replaced, and its count reflects sList minus any dropped
            // entries.
            SystemConfigUtil.Instance.SetVconfSourceList(vConfValue);
        }
    }
}
