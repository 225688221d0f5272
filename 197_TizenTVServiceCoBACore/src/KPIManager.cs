/*
 * Builds KPIData records for user actions on launcher tiles, the PIG view, media landing and the
 * side bar, and passes each one to the shared KPILogger singleton. Most senders start from
 * AllocDefaultData, which fills tile count, content type and info, tile ID and remote type from a
 * Component, and then set a TcName and their own fields. Positions come from PositionIndex, a
 * wrapper over Component.PositionIndex, and most callers add one to the result. GetLauncherInfo,
 * GetRowInfo and GetSideBarInfo turn component lists into '|'-joined strings. Most senders catch
 * exceptions and only log the message, so a failure drops that record without reaching the caller.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Holds only static methods and no state of its own; every record goes out through
    /// Singleton&lt;KPILogger&gt;.
    /// </summary>
    public sealed class KPIManager
    {
        /// <summary>
        /// Records a tile only when its grandparent's ID is "d/launcher"; any other tile returns
        /// without sending. PrivilegeChecker runs before the try block, so anything it throws is
        /// not caught here.
        /// </summary>
        public static void SendSelectLauncher(Component comp)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                FSLogger.DebugC(comp.ID);
                // The checks short-circuit, so a missing parent or grandparent returns before any
                // ID is read.
                if (comp.Parent == null || comp.Parent.Parent == null || !string.Equals(comp.Parent.Parent.ID, "d/launcher"))
                {
                    return;
                }

                KPIData kpiData = AllocDefaultData(comp);
                kpiData.TcName = KPIData.TcNameType.SELECT_LAUNCHER;

                int indexOnLauncher;
                string strIdList;
                int count;
                PositionIndex(comp, out indexOnLauncher, out strIdList, out count);
                // The index from PositionIndex is made one-based here: a tile at index 0 is sent
                // as 1, and one at index 3 as 4.
                kpiData.PositionIndex = indexOnLauncher + 1;
                Singleton<KPILogger>.GetInstance().Send(kpiData, null);

            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }

        /// <summary>
        /// Unlike the other position senders, indexOnLauncher is stored as given, with no one
        /// added.
        /// </summary>
        public static void SendAddToHome(Component comp, int indexOnLauncher)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                KPIData kpiData = AllocDefaultData(comp);
                kpiData.TcName = KPIData.TcNameType.SELECT_ADDTOHOME;
                kpiData.PositionIndex = indexOnLauncher;
                Singleton<KPILogger>.GetInstance().Send(kpiData, null);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }

        /// <summary>
        /// Both positions are shifted by one: moving from index 2 to index 4 sends
        /// OrigianlPositionIndex 3 and PositionIndex 5.
        /// </summary>
        public static void SendMoveLauncher(Component comp, int fromPositionIndex)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                KPIData kpiData = AllocDefaultData(comp);
                kpiData.TcName = KPIData.TcNameType.SELECT_MOVE;
                kpiData.OrigianlPositionIndex = fromPositionIndex + 1;

                int indexOnLauncher;
                string strIdList;
                int count;
                PositionIndex(comp, out indexOnLauncher, out strIdList, out count);
                kpiData.PositionIndex = indexOnLauncher + 1;

                Singleton<KPILogger>.GetInstance().Send(kpiData, null);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }

        /// <summary>
        /// Carries the caller's values into SendSelectPIG. Title and ChInfo default to the text
        /// "null", so if they are left unset that text is sent instead of a null reference.
        /// </summary>
        public class PIGInfo
        {
            public string SourceType { get; set; }
            public string SourceInfo { get; set; }
            public string ClickType { get; set; }
            public int TimeFocus { get; set; }
            public string ActionInfo { get; set; }
            public string Title { get; set; } = "null";
            public string ChInfo { get; set; } = "null";
        }

        /// <summary>
        /// Sends two records from one KPIData instance. After the SELECT_PIG send, the same object
        /// is given the VW_SELECT_PIG name plus Title and ChInfo as content fields and is sent
        /// again, so click, source and focus-time values stay set on the second send.
        /// </summary>
        public static void SendSelectPIG(KPIManager.PIGInfo info)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.SELECT_PIG;
                kpiData.ClickType = info.ClickType;
                kpiData.SourceType = info.SourceType;
                kpiData.SourceInfo = info.SourceInfo;
                kpiData.TimeFocus = info.TimeFocus;
                Singleton<KPILogger>.GetInstance().Send(kpiData, null);

                kpiData.TcName = KPIData.TcNameType.VW_SELECT_PIG;
                kpiData.ContentType = info.Title;
                kpiData.ContentInfo = info.ChInfo;
                Singleton<KPILogger>.GetInstance().Send(kpiData, null);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }

        /// <summary>
        /// Has no try block and logs at error level. The CheckTime sits in a using block, so it is
        /// disposed on every return path. A tile whose parent class is a menu category or top menu
        /// layer goes to SendSelectIcon. A tile whose great-grandparent class is a menu category
        /// goes to SendSelectShortcut. Any other tile sends nothing. Both calls run inside lambdas
        /// handed to FSEventManager.Send, which capture comp.
        /// </summary>
        public static void SendSelect(Component comp)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // The null-conditional operators let this log line run even when ancestors are
            // missing; a missing level is logged as null.
            FSLogger.ErrorC("SendSelect %s1 %s2 %s3", comp.ID, comp.Parent?.ID, comp.Parent?.Parent?.Parent?.ClassID);
            using (CheckTime checkTime = new CheckTime("SendSelect:" + comp.ID))
            {
                if (comp.Parent == null)
                {
                    FSLogger.ErrorC("Parent == null");
                    return;
                }
                checkTime.Check();
                // This test runs before the great-grandparent test, so a direct child of a menu
                // category is always reported as an icon.
                if (comp.Parent.ClassID == "d/menu.category" || comp.Parent.ClassID == "d/topmenu.layer")
                {
                    FSEventManager.Send((FSEventManager.Object o) => {

                        Singleton<MenuKPIManager>.GetInstance().SendSelectIcon(comp);

                    } , null, FSEventManager.Priority.Default);

                    return;
                }
                // This guard is needed before reading comp.Parent.Parent.Parent.ClassID below.
                if (comp.Parent.Parent == null || comp.Parent.Parent.Parent == null)
                {
                    return;
                }
                checkTime.Check();
                if (comp.Parent.Parent.Parent.ClassID == "d/menu.category")
                {
                    FSEventManager.Send((FSEventManager.Object o) => {

                        Singleton<MenuKPIManager>.GetInstance().SendSelectShortcut(comp);

                    } , null, FSEventManager.Priority.Default);
                    return;
                }
            }
        }

        /// <summary>
        /// Sends a record with only TcName set. Unlike the public senders, it makes no privilege
        /// check.
        /// </summary>
        internal static void SendMaxPopup()
        {
            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.SELECT_MAXPOP;
                Singleton<KPILogger>.GetInstance().Send(kpiData, null);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }
        /// <summary>
        /// Seeds the outputs with 0, "" and 0 before passing them by ref, because C# requires ref
        /// arguments to be assigned first. Callers use only positionIndex.
        /// </summary>
        static void PositionIndex(Component comp, out int positionIndex, out string positionId, out int count)
        {
            positionIndex = 0;
            positionId = "";
            count = 0;
            comp.PositionIndex(ref positionIndex, ref positionId, ref count);
        }

        /// <summary>
        /// Applies the same one-based shift as the launcher senders: index 0 is sent as 1.
        /// </summary>
        internal static void SendDeleteLauncher(Component comp)
        {
            try
            {
                KPIData kpiData = AllocDefaultData(comp);
                kpiData.TcName = KPIData.TcNameType.DEL_LAUNCHER;

                int index;
                string strIdList;
                int count;
                PositionIndex(comp, out index, out strIdList, out count);
                kpiData.PositionIndex = index + 1;

                Singleton<KPILogger>.GetInstance().Send(kpiData, null);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }


        /// <summary>
        /// Has no try block, so an exception from the logger reaches the caller.
        /// </summary>
        internal static void SendShowMedia()
        {
            var kpiData = new KPIData();
            kpiData.TcName = KPIData.TcNameType.IMPRESSION_MEDIA;
            Singleton<KPILogger>.GetInstance().Send(kpiData, null);
        }

        /// <summary>
        /// When selectedComp is null, the record starts from a bare KPIData with no tile fields. In
        /// both cases it then gets the launcher lists, the two config values and the media row
        /// data.
        /// </summary>
        internal static void SendHideMedia(int duration, string hideReason, Component selectedComp)
        {
            try
            {
                KPIData kpiData = null;
                if (selectedComp != null) kpiData = AllocDefaultData(selectedComp);
                else kpiData = new KPIData();

                string contentTypeList;
                string contentInfoList;
                string contentIDList;
                GetLauncherInfo(out contentTypeList, out contentInfoList, out contentIDList);

                kpiData.TcName = KPIData.TcNameType.LANDING_MEDIA;
                kpiData.Duration = duration;
                // The config values are written directly into kpiData through out, which C# allows
                // only for fields, so AutoStart and AppBooting must stay fields.
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.autostart, out kpiData.AutoStart);
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.appbooting, out kpiData.AppBooting);
                kpiData.HideReason = hideReason;
                kpiData.TypeList = contentTypeList;
                kpiData.InfoList = contentInfoList;
                kpiData.IDList = contentIDList;
                // One call returns the row count as RowNum and fills RowTitles and RowIDs through
                // out parameters.
                kpiData.RowNum = GetRowInfo(out kpiData.RowTitles, out kpiData.RowIDs);

                Singleton<KPILogger>.GetInstance().Send(kpiData, null);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }

        /// <summary>
        /// Skips AllocDefaultData, so the record carries only TcName and the one-based position.
        /// Exceptions are logged through FSLogger.Error(e) rather than as a debug message.
        /// </summary>
        internal static void SendDisableTVPlus(Component comp)
        {
            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.DISABLE_TVPLUS;

                int indexOnMedia;
                string strIdList;
                int count;
                PositionIndex(comp, out indexOnMedia, out strIdList, out count);
                kpiData.PositionIndex = indexOnMedia + 1;

                Singleton<KPILogger>.GetInstance().Send(kpiData, null);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// When selectedComp is null, the caller's barHideReason is replaced: "Instant off" if the
        /// power state is OFF, otherwise "return". TileID becomes the text "null", and tileId stays
        /// empty, so GetSideBarInfo finds no match and the position is 0.
        /// </summary>
        internal static void SendHideSideBar(string barReference, string barHideReason, Component selectedComp)
        {
            KPIData kpiData = null;
            string tileId = "";
            try
            {
                if (selectedComp == null)
                {
                    FSPowerManager powerManager = new FSPowerManager();
                    if (powerManager.PowerState() == FSPowerManager.State.OFF)
                    {
                        barHideReason = "Instant off";
                    }
                    else
                    {
                        barHideReason = "return";
                    }
                    kpiData = new KPIData();
                    kpiData.TileID = "null";
                }
                else
                {
                    kpiData = AllocDefaultData(selectedComp);
                    kpiData.TileID = selectedComp.ID;
                    tileId = selectedComp.ID;
                }

                kpiData.TcName = KPIData.TcNameType.LANDING_SIDEBAR;
                kpiData.BarReference = barReference;
                kpiData.BarHideReason = barHideReason;

                int index;

                // This replaces the TileCount set by AllocDefaultData with the number of visible
                // side-bar entries.
                kpiData.TileCount = GetSideBarInfo(tileId, out kpiData.IDList, out index);
                kpiData.PositionIndex = index;

                Singleton<KPILogger>.GetInstance().Send(kpiData, null);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }

        /// <summary>
        /// TileCount counts visible children across AppListManager.Type.All, not only the
        /// component's own siblings.
        /// </summary>
        static KPIData AllocDefaultData(Component comp)
        {
            KPIData kpiData = new KPIData();
            kpiData.TileCount = AppListManager.GetInstance().VisibleChildCount(AppListManager.Type.All);
            kpiData.ContentType = comp.ContentType();
            kpiData.ContentInfo = comp.ContentInfo();
            kpiData.TileID = comp.ID;
            kpiData.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
            return kpiData;
        }

        /// <summary>
        /// Joins the children of every component matching "d/launcher.layer" into three parallel
        /// '|'-joined lists. If nothing matches, it returns early with empty strings and logs
        /// nothing.
        /// </summary>
        static void GetLauncherInfo(out string cTypeList, out string cInfoList, out string cIDList)
        {
            cTypeList = "";
            cInfoList = "";
            cIDList = "";

            string[] queries = { "d/launcher.layer" };
            AppListManager appListManager = new AppListManager(null);

            foreach (string query in queries)
            {
                var targetList = new List<Component>();
                appListManager.GetComponents(query, ref targetList);
                if (targetList.Count == 0)
                {
                    return;
                }

                List<Component> comps = new List<Component>(targetList[0].ChildAll());

                foreach (Component comp in targetList)
                {
                    foreach (Component child in comp.ChildAll())
                    {
                        // A separator goes before every item except the first: children with types
                        // "a" and "b" give "a|b".
                        if (cTypeList.Length > 0)
                        {
                            cTypeList += "|";
                            cInfoList += "|";
                            cIDList += "|";
                        }
                        cTypeList += child.ContentType();
                        cInfoList += child.ContentInfo();
                        cIDList += child.ID;
                    }
                }
            }

            FSLogger.DebugC("ContentTypeList %s1", cTypeList);
            FSLogger.DebugC("ContentInfoList %s1", cInfoList);
            FSLogger.DebugC("ContentIDList %s1", cIDList);
        }

        /// <summary>
        /// Reads only the first "d/media.category" match. Titles and row IDs are taken from
        /// PreviewManager for visible rows only, but rowNum is the count of all rows, hidden ones
        /// included. An empty title or ID is skipped on its own, so the two lists can differ in
        /// length.
        /// </summary>
        static int GetRowInfo(out string titleList, out string rowIds)
        {
            int rowNum = 0;
            titleList = "";
            rowIds = "";

            var targetList = new List<Component>();
            AppListManager.GetInstance().GetComponents("d/media.category", ref targetList);
            if (targetList.Count > 0)
            {
                foreach (Component comp in targetList[0].m_control.listComponent)
                {
                    if (comp.Visible)
                    {
                        string title = "";
                        string rowId = "";
                        PreviewManager.GetInstance().Get(comp.InstanceID, "title", ref title);
                        PreviewManager.GetInstance().Get(comp.InstanceID, "row_identifier", ref rowId);
                        if (!string.IsNullOrEmpty(title))
                        {
                            titleList += title + "|";
                        }
                        if (!string.IsNullOrEmpty(rowId))
                        {
                            rowIds += rowId + "|";
                        }
                    }
                }
                rowNum = targetList[0].m_control.listComponent.Count;
            }

            if (!string.IsNullOrEmpty(titleList))
            {
                // Each entry was added with a trailing '|', which is cut here: "A|B|" becomes
                // "A|B".
                titleList = titleList.Substring(0, titleList.LastIndexOf('|'));
            }

            if (!string.IsNullOrEmpty(rowIds))
            {
                rowIds = rowIds.Substring(0, rowIds.LastIndexOf('|'));
            }

            return rowNum;
        }

        /// <summary>
        /// Returns the number of visible entries under "s/firstscreen" and, through out parameters,
        /// their non-empty IDs joined by '|' and the one-based position of id. Example: visible IDs
        /// X, Y, Z with id Y give index 2, list "X|Y|Z" and a return of 3. Entries with an empty ID
        /// add to the count but not to the list or the position.
        /// </summary>
        static int GetSideBarInfo(string id, out string list, out int index)
        {
            int num = 0;
            index = 0;
            bool flag = false;
            list = "";
            string text = id;

            //because, s/source and s/setting don't make their parent. please key 'menu.category'.
            if (id == "s/source" || id == "s/setting")
            {
                id = "d/menu.category";
            }

            List<Component> list2 = new List<Component>();
            AppListManager.GetInstance().GetComponents("s/firstscreen", ref list2);

            if (list2.Count > 0)
            {
                foreach (Component current in list2[0].m_control.listComponent)
                {
                    if (current.Visible)
                    {
                        num++;

                        if (!string.IsNullOrEmpty(current.ID))
                        {
                            list += current.ID + "|";

                            if (!flag)
                            {
                                // index is raised on the matching entry too, which makes the
                                // position one-based; once flag is set, counting stops.
                                if (string.Equals(current.ID, id)) flag = true;
                                index++;
                            }
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(list))
            {
                list = list.Substring(0, list.LastIndexOf('|'));
            }

            // If id was never found, the partial count is dropped and the position is reported as
            // 0.
            if (!flag)
            {
                index = 0;
            }

            FSLogger.DebugC("%s1 %d1 %d2", num, index, s1: list);
            return num;
        }

        /// <summary>
        /// Kept only for callers of the old API; it logs the menu ID at error level and sends no
        /// record.
        /// </summary>
        [Obsolete("SendMenuSelect is deprecated")]
        public static void SendMenuSelect(MenuItem menu, Element element)
        {
            FSLogger.ErrorC("SendMenuSelect is deprecated %s1", menu.ID);
        }

    }
}
