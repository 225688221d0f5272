/*
 * Turns home-screen group and content IDs into KPI position and title records. SetGroup and
 * SetContent collect IDs into shared collections guarded by autolock. GetImpressionData takes a
 * snapshot of them and clears them, and SendClickContent builds a one-item set from a clicked
 * component's parent chain. Both pass their sets to GetData, which works out "index/count"
 * positions and URL-encoded titles for each group. When the homeRecommendation config reads
 * "true", the constructor, SetGroup, SetContent and SendClickContent do nothing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using System.Web;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class ContentKPIManager : Singleton<ContentKPIManager>
    {
        /// <summary>
        /// Per-group result of GetData; contentPos and contentTitles gather one entry per content
        /// item, each ending in '|', in the same order.
        /// </summary>
        internal class SendData
        {
            public string groupPos = "";
            public string groupTitle = "null";
            public string contentTitles = "";
            public string contentPos = "";
        }

        /// <summary>
        /// Where a content item sits: parentId and grandId are the parent and grandparent component
        /// IDs, and grandId must match a group ID for the item to be reported.
        /// </summary>
        internal class ContentData
        {
            public string parentId;
            public string grandId;
            public string title;
        
            public ContentData(string parentId, string grandId, string title)
            {
                this.parentId = parentId;
                this.grandId = grandId;
                this.title = title;
            }
        }

        /// <summary>
        /// Group IDs reported since the last GetImpressionData call, without duplicates.
        /// </summary>
        private List<string> groupList = new List<string>();
        /// <summary>
        /// Content records keyed by content ID; the first record for an ID is kept and later ones
        /// are ignored.
        /// </summary>
        private Dictionary<string, ContentData> contentList = new Dictionary<string, ContentData>();
        private object autolock = new object();
        /// <summary>
        /// Vconf key watched so that a change of sign-in state drops the collected content.
        /// </summary>
        private string ssoStatus = "db/sso/login_status";

        /// <summary>
        /// No change watch is registered when the homeRecommendation config is "true", so
        /// OnSSOChanged is then never called by Vconf.
        /// </summary>
        private ContentKPIManager()
        {
            if (IsUGSupported())
                return;

            // SSO 값이 변경 되었음을 감지하여, content kpi 전역 변수를 비워줌.
            Vconf.NotifyKeyChanged(ssoStatus, OnSSOChanged, IntPtr.Zero);
        }

        /// <summary>
        /// Clears only contentList, so groups reported before the change stay until the next
        /// GetImpressionData.
        /// </summary>
        public void OnSSOChanged(IntPtr node, IntPtr userData)
        {
            FSLogger.ErrorC("OnSSOChanged");
            lock (autolock)
            {
                contentList.Clear();
            }
        }

        public void SetGroup(string id)
        {
            if (IsUGSupported())
                return;

            FSLogger.DebugC(id);
            lock (autolock)
            {
                if (!groupList.Contains(id))
                {
                    groupList.Add(id);
                }
            }
        }

        /// <summary>
        /// Records with an empty parentId or grandId are dropped, because GetData cannot place
        /// them. A null title makes GetData look the title up from the preview "title" field.
        /// </summary>
        public void SetContent(string id, string parentId, string grandId, string title = null)
        {
        	if (IsUGSupported() || string.IsNullOrEmpty(parentId) ||  string.IsNullOrEmpty(grandId))
                return;

            FSLogger.DebugC("%s1, %s2, %s3", id, parentId, grandId);
            lock (autolock)
            {
                if (!contentList.ContainsKey(id))
                {
                    contentList.Add(id, new ContentData(parentId, grandId, title));
                }
            }
        }

        /// <summary>
        /// Works on a background task, and any exception is only logged. The component's
        /// grandparent is the group and its parent is the content's parent, so a component with
        /// fewer than two ancestors is ignored.
        /// </summary>
        public void SendClickContent(Component comp, KPIManager.PIGInfo pig = null)
        {
            FSParallelThread.Task((o) =>
	        {
	            try
	            {
	                // 클릭된 컨텐츠 데이터 리스트 생성
	                if (IsUGSupported() || comp.Parent?.Parent == null)
	                    return null;

	                FSLogger.DebugC("%s1, %s2, %s3", comp.ID, comp.Parent.ID, comp.Parent.Parent.ID);
	                List<string> groups = new List<string>() { comp.Parent.Parent.ID };
	                ContentData contentData = new ContentData(comp.Parent?.ID, comp.Parent?.Parent?.ID, pig?.Title);
	                var contents = new Dictionary<string, ContentData>()
	                {
	                    { comp.ID, contentData }
	                };

	                // datas is empty when the group has no preview appName or the item is not
	                // found in the child list; then nothing is sent.
	                Dictionary<string, SendData> datas = GetData(groups, contents);
	                if (datas.Count == 0)
	                    return null;

	                bool isPIG = pig != null;
	                if (isPIG)
	                {
	                    FSLogger.DebugC("%s1, %s2", pig.ChInfo, pig.ClickType);
	                }

	                KPIData kpiData = new KPIData();
	                kpiData.TcName = KPIData.TcNameType.CONTENT_CLICK_HOME;
	                kpiData.GroupPos = datas[comp.Parent.Parent.ID].groupPos;
	                kpiData.GroupTitle = datas[comp.Parent.Parent.ID].groupTitle;
	                kpiData.ContentPos = datas[comp.Parent.Parent.ID].contentPos;
	                // GetData ends each position with '|', so for one item "1/10|" becomes "1/10".
	                int lastSeparator = kpiData.ContentPos.LastIndexOf('|');
	                if (lastSeparator != -1)
	                    kpiData.ContentPos = kpiData.ContentPos.Substring(0, lastSeparator);
	                kpiData.ClickType = (isPIG) ? pig.ClickType : "null";
	                if (kpiData.ClickType == "autotune")
	                    KPILogger.GetInstance().SetHideReason("External", comp);
	                // Without pig, ActionInfo defaults to "deeplink:<groupTitle>,<grandparent
	                // InstanceID>" and TimeFocus to 0.
	                kpiData.ActionInfo = (isPIG) ? pig.ActionInfo : "deeplink:" + datas[comp.Parent.Parent.ID].groupTitle + "," + comp.Parent.Parent.InstanceID; // def value
	                kpiData.TimeFocus = (isPIG) ? pig.TimeFocus : 0; // def value
	                KPILogger.GetInstance().Send(kpiData);

	                // The second record reuses the same object, changing only TcName and
	                // ContentTitles.
	                kpiData.TcName = KPIData.TcNameType.VW_CONTENT_CLICK_HOME;
	                kpiData.ContentTitles = (isPIG) ? pig.Title : "null";
	                KPILogger.GetInstance().Send(kpiData);
	            }
	            catch (Exception e)
	            {
	                FSLogger.Exception(e);
	            }

	            return null;
	        }, null, false, 5000);
        }

        /// <summary>
        /// Reads the config on every call; any value other than exactly "true", including a missing
        /// one, gives false.
        /// </summary>
        internal bool IsUGSupported()
        {
            string isSupported;
            FSConfigAdapter.GetInstance().GetConfigStr("db/eden/homeRecommendation", out isSupported);

            return (isSupported == "true");
        }

        /// <summary>
        /// Returns null only when both collections are empty. Otherwise the copy and the clear
        /// happen under one lock, so each reported item goes into one snapshot only.
        /// </summary>
        internal Dictionary<string, SendData> GetImpressionData()
        {
            lock (autolock)
            {
                if (groupList.Count == 0 && contentList.Count == 0)
                    return null;
            }

            List<string> groups = null;
            Dictionary<string, ContentData> contents = null;
            lock (autolock)
            {
                groups = new List<string>(groupList);
                contents = new Dictionary<string, ContentData>(contentList);
                groupList.Clear();
                contentList.Clear();
            }
       
            return GetData(groups, contents);
        }

        /// <summary>
        /// Returns a map from group ID to SendData, holding only groups with at least one placed
        /// content item. If an exception is thrown, it is logged and whatever was built so far is
        /// returned.
        /// </summary>
        internal Dictionary<string, SendData> GetData(List<string> groups, Dictionary<string, ContentData> contents)
        {
            var dataList = new Dictionary<string, SendData>();

            try
            {
                // Compose group data for UG 4.0 later
                var overlayList = new List<Component>();
                // The first component of "d/media.category" gives the group order: visible
                // children that have children of their own.
                AppListManager.GetInstance().GetComponents("d/media.category", ref overlayList);
                int groupCount = -1; // means array index, refers to GroupPos of KPIData
                var subList = new List<string>();
                bool useLauncherList = false;

                if (overlayList.Count != 0)
                {
                    var category = new List<Component>();
                    category = overlayList[0].m_control?.listComponent.Where(item => item.Visible).ToList();
                    foreach (var item in category)
                    {
                        var halfChild = item.ChildAll();
                        if (halfChild != null && halfChild.Count() > 0)
                            subList.Add(item.ID);
                    }

                    // groupCount is the size of subList here and is never negative, so the
                    // launcher fallback below runs only when no media category component is found.
                    groupCount = subList?.Count ?? -1;
                    FSLogger.DebugC("groupCount(from media child): %d1", groupCount);
                }

                if (groupCount < 0)
                {
                    useLauncherList = true;
                    FSLogger.DebugC("Use LauncherListManager");
                    // init Lists of current order
                    var show = new List<string>(LauncherListManager.GetInstance().GetCurrentList("Media"));
                    // Only "d/webapp" entries of the Media launcher list are kept, and groupCount
                    // is their number plus 3; for example, 5 entries give 8.
                    show.RemoveAll(item => !item.Contains("d/webapp"));
                    groupCount = show.Count + 3;
                    subList = show;
                    FSLogger.DebugC("groupCount(from launcher child): %d1", groupCount);
                }
                
                   


                // Make SendData for each 1st step preview ID, by adding to data
                foreach (var groupId in groups)
                {
                    if (dataList.ContainsKey(groupId))
                        continue;

                    var sendData = new SendData();

                    // Live TV groups always get position 3 and the title "OnNow".
                    if (groupId.Contains("s/livetv"))
                    {
                        sendData.groupPos = "3/" + groupCount.ToString();
                        sendData.groupTitle = "OnNow";
                    }
                    else
                    {
                        // Get group preview for groupPos & groupTitle
                        string id;
                        string storeId;
                        Component.SeperateComponentID(groupId, out id, out storeId);
                        string cNameOrg = "";
                        PreviewManager.GetInstance().Get(storeId, "appName", ref cNameOrg);
                        // A group whose preview has no appName is skipped, so its content items
                        // are skipped as well.
                        if (string.IsNullOrEmpty(cNameOrg))
                            continue;
                        // The position below is the index in subList of the first entry containing
                        // storeId, plus 4 on the launcher path or plus 1 otherwise. For example,
                        // index 2 with groupCount 8 gives "6/8". A storeId not found gives index
                        // -1, so "3/8" or "0/4".
                        sendData.groupTitle = cNameOrg;

                        // Calculate groupPos{index/count} value
                        sendData.groupPos = ((subList.FindIndex(ids => ids.Contains(storeId))) + ((useLauncherList)? 4 : 1)).ToString() + "/" + groupCount.ToString();
                    }

                    // Add SendData to dataList
                    dataList.Add(groupId, sendData);
                }

                // key of dependencyChildList is second-step md id
                var dependencyChildList = new Dictionary<string, List<string>>();
                // Make SendData for each 2nd & 3rd step preview ID, by adding to dataList
                foreach (var pair in contents)
                {
                    // pair.Value.grandId is same as first id of group
                    if (!dataList.ContainsKey(pair.Value.grandId))
                        continue;

                    // Get content preview for contentPos & contentTitle
                    string contentPos = "";
                    string parentStoreId;
                    string parentId;
                    Component.SeperateComponentID(pair.Value.parentId, out parentStoreId, out parentId); // Divide to ParentStoreId & ParentId
                    // Under s/livetv, a parentId with a '.' keeps only the text after the first
                    // '.'. Without one, the position is fixed at "1/1" and no child list is
                    // searched.
                    if (parentStoreId.Contains("s/livetv"))
                    {
                        var separate = parentId.IndexOf('.');
                        if (separate != -1)
                        {
                            parentId = parentId.Substring((separate + 1));
                        }
                        // 온에어 > EPG 편성표 기준 1편성표 2컨텐츠
                        else
                        {
                            contentPos = "1/1";
                        }
                    }
                    string grandStoreId;
                    string grandId;
                    Component.SeperateComponentID(pair.Value.grandId, out grandStoreId, out grandId); // Divide to GrandStoreId & GrandId
                    string contentStoreId;
                    string contentId;
                    Component.SeperateComponentID(pair.Key, out contentStoreId, out contentId); // Divide to contentStoreId & contentId
                    if (string.IsNullOrEmpty(contentPos))
                    {
                        // The child order for each grandparent (or parent, outside web apps) is
                        // built once and reused for every content item under it.
                        string listKey = grandId;
                        // Child lists are built once per GetData call. For a webapp grandparent,
                        // the list joins the children of every child of its package. Otherwise it
                        // is the children of parentId, and GetPackageName2 is asked again for each
                        // such item because grandId is never cached.
                        if (!dependencyChildList.ContainsKey(grandId))
                        {
                            // webapp depth
                            string packageName = "";
                            WebAppCommon.GetInstance().GetPackageName2(grandId, ref packageName);
                            if (!string.IsNullOrEmpty(packageName))
                            {
                                dependencyChildList.Add(grandId, new List<string>());
                                // MyApps
                                var webIdList = new List<string>(PreviewManager.GetInstance().Childs(packageName));
                                if (webIdList != null)
                                {
                                    foreach(var webId in webIdList)
                                    {
                                        // CommonApps 
                                        var webAppIdList = new List<string>(PreviewManager.GetInstance().Childs(webId));
                                        dependencyChildList[grandId].AddRange(webAppIdList);
                                    }
                                }
                            }
                            else
                            {
                                // Outside web apps the list is stored under parentId.
                                listKey = parentId;
                                if (!dependencyChildList.ContainsKey(parentId))
                                {
                                    var contentIdList = new List<string>(PreviewManager.GetInstance().Childs(parentId));
                                    dependencyChildList.Add(parentId, contentIdList);
                                }
                            }
                        }
                        FSLogger.DebugC("%s1 %s2 %s3 %s4", pair.Key, contentPos, parentId, contentId);
                        var order = dependencyChildList[listKey].FindIndex(ids => ids == contentId);
                        // Content not in its child list is skipped and adds neither a position nor
                        // a title.
                        if (order == -1)
                            continue;

                        // A zero-based order of 0 in a list of 10 gives "1/10".
                        contentPos = (order + 1).ToString() + "/" + dependencyChildList[listKey].Count.ToString();
                    }

                    FSLogger.DebugC("%s1 %s2 %s3 %s4", pair.Key, contentPos, parentId, contentId);
                    var cNameOrg = "";
                    // title is not comes from preview manager on KEDC content
                    if (string.IsNullOrEmpty(pair.Value.title))
                    {
                        PreviewManager.GetInstance().Get(contentId, "title", ref cNameOrg);
                    }
                    else
                    {
                        cNameOrg = pair.Value.title;
                    }
                    // Appending the position and the encoded title together keeps both strings
                    // aligned item by item, e.g. "1/10|3/10|".
                    dataList[pair.Value.grandId].contentPos = dataList[pair.Value.grandId].contentPos + contentPos + "|";
                    dataList[pair.Value.grandId].contentTitles = dataList[pair.Value.grandId].contentTitles + HttpUtility.UrlEncode(cNameOrg) + "|";
                }

                // Remove items for empty string
                var emptyList = new List<string>();
                // Groups that got no placed content are removed, so a group reported by SetGroup
                // alone is never returned.
                foreach (var data in dataList)
                {
                    if (string.IsNullOrEmpty(data.Value.contentPos))
                        emptyList.Add(data.Key);
                }
                foreach (var key in emptyList)
                {
                    dataList.Remove(key);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return dataList;
        }
    }
}
