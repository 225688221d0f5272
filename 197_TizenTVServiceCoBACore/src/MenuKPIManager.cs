/*
 * Records menu-usage KPI events for the launcher menu and sends them through the KPILogger
 * singleton under the service name built from FSSystemProperty.TizenYear. On profiles where
 * IsEdenProfile is true, the manager listens to BPI key events and to the
 * FAVORITES_MENU_OVERLAY_STATE config string. These two sources, plus icon clicks, set the shared
 * reason and currentState fields. When the overlay goes from "partial" to "full", or a HIDE_MENU
 * event arrives while it is partial, a menu-hide record is built from the last focused launcher
 * component. That record holds visible icon lists, accelerator lists, the hide reason and how long
 * the menu was shown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    sealed class MenuKPIManager : Singleton<MenuKPIManager>, OnBPIListener, IConfigStrListener
    {
        static private string serviceName = FSSystemProperty.TizenYear + "_menu";
        /// <summary>
        /// Year threshold derived from TizenYear: for example, "23" parses to 23 and gives 2000 +
        /// 23 - 1 = 2022. HideMenu compares lastShowTime against it.
        /// </summary>
        private static readonly int productYear = 2000 + int.Parse(FSSystemProperty.TizenYear, NumberStyles.Any, CultureInfo.InvariantCulture) - 1;
        /// <summary>
        /// Last value seen for FAVORITES_MENU_OVERLAY_STATE. It starts empty, so the first change
        /// never matches the partial/full transition checks.
        /// </summary>
        private string currentState = "";
        private Component lastFocusedLauncherComp = null;
        /// <summary>
        /// Hide reason sent with the next menu-hide record. Clicks and key events overwrite it, and
        /// it stays set until something else changes it.
        /// </summary>
        private string reason = "hotkey";
        private DateTime lastShowTime = DateTime.Now;

        private MenuKPIManager()
        {
            // Listeners are registered only on this profile, so on other profiles currentState
            // never changes and HideMenu is never triggered by events.
            if (FSSystemProperty.IsEdenProfile == true)
            {
                BPIFactory.GetInstance().RegisterEvent(this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.FAVORITES_MENU_OVERLAY_STATE, this);
            }
        }

        /// <summary>
        /// Mirrors the constructor's profile check so only listeners that were registered get
        /// unregistered.
        /// </summary>
        ~MenuKPIManager()
        {
            if (FSSystemProperty.IsEdenProfile == false)
                return;
            BPIFactory.GetInstance().UnregisterEvent(this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.FAVORITES_MENU_OVERLAY_STATE, this);
        }

        public void SendSelectIcon(Component comp)
        {
            try
            {
                FSLogger.DebugC(comp.ID);
                // Marks the hide reason as a click, so a menu hide that follows this selection
                // reports "click".
                reason = "click";
                KPIData data = new KPIData();
                data.ContentInfo = comp.ContentInfo();
                data.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
                data.TcName = KPIData.TcNameType.SELECT_ICON;
                Singleton<KPILogger>.GetInstance().Send(data, serviceName);
            }
            catch (Exception ex)
            {
                FSLogger.DebugC("Exception:%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ex.Message);
            }
        }

        public void SendSelectShortcut(Component comp)
        {
            try
            {
                FSLogger.DebugC(comp.ID);
                reason = "click";
                KPIData data = new KPIData();
                data.ContentInfo = comp.ContentInfo();
                // The accelerator count is read from the grandparent component, not the direct
                // parent.
                comp.Parent.Parent.AcceleratorTileCount(out data.AccCount);
                int nPos = 0;
                comp.GetAcceleratorTilePositionIndex(out nPos);
                // Converts the zero-based tile index to one-based, so index 0 is reported as
                // position 1.
                data.AccPos = nPos + 1;
                data.AccSecInfo = comp.AcceleratorSectionInfo();
                data.AccType = comp.AcceleratorType();
                data.AccInfo = HttpUtility.UrlEncode(comp.AcceleratorInfo());
                data.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
                data.TcName = KPIData.TcNameType.SELECT_SHORTCUT;
                // The same data object is sent twice, once per TcName, and only TcName differs
                // between the two records.
                Singleton<KPILogger>.GetInstance().Send(data, serviceName);
                data.TcName = KPIData.TcNameType.VW_SELECT_SHORTCUT;
                Singleton<KPILogger>.GetInstance().Send(data, serviceName);
            }
            catch (Exception ex)
            {
                FSLogger.DebugC("Exception:%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ex.Message);
            }
        }

        internal void SetCurFocusedComp(Component comp)
        {
            if (comp == null || comp.Parent == null)
            {
                FSLogger.ErrorC("Parent == null");
                return;
            }
            // Only components whose parent is one of these two launcher containers are remembered;
            // focus elsewhere leaves the previous component in place.
            if ((comp.Parent.ClassID == "d/menu.category")
                || (comp.Parent.ClassID == "d/topmenu.layer"))
            {
                FSLogger.DebugC("Set current Component: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, comp.ID);
                lastFocusedLauncherComp = comp;
            }
        }

        /// <summary>
        /// Builds and sends the menu-hide record for the given component; a null component, meaning
        /// nothing was ever focused in the launcher, sends nothing.
        /// </summary>
        private void HideMenu(Component comp)
        {
            if (comp == null)
            {
                FSLogger.DebugC("lastFocusedLauncherComp is not valid");
                return;
            }
            FSLogger.DebugC(comp.ID);
            try
            {
                KPIData data = new KPIData();
                data.TileCount = this.GetMenuIconInfo(out data.TypeList, out data.InfoList);
                data.ContentInfo = comp.ContentInfo();
                data.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
                GetAcceInfo(comp, out data.AccTypeList, out data.AccInfoList);
                data.HideReason = reason;
                // If lastShowTime's year is below productYear, the duration is reported as 0. For
                // example, with productYear 2022, a show time in 2021 gives 0; otherwise it is the
                // whole seconds since the last show, truncated by the int cast.
                double span = lastShowTime.Year < productYear ? 0 : DateTime.Now.Subtract(lastShowTime).TotalSeconds;
                data.Duration = (int)span;
                data.TcName = KPIData.TcNameType.MENU;
                Singleton<KPILogger>.GetInstance().SendMenuHide(data, serviceName);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        void OnBPIListener.OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.OPEN_FULLMENU:
                    // Resets the reason to "hotkey" only while the overlay is partial; in other
                    // states the earlier reason is kept.
                    if (currentState == "partial")
                    {
                        reason = "hotkey";
                    }
                    break;
                case BPIEvent.RETURN_KEY:
                    reason = "return";
                    break;
                case BPIEvent.EXIT_KEY:
                    reason = "exit";
                    break;
                case BPIEvent.HIDE_MENU:
                    if (currentState == "partial")
                    {
                        // The hide record is built inside a delegate passed to FSEventManager.Send
                        // rather than inline. lastFocusedLauncherComp is read when the delegate
                        // runs, not when the event arrives.
                        FSEventManager.Send<FSEventManager.Object>(delegate(FSEventManager.Object o)
                        {
                            this.HideMenu(lastFocusedLauncherComp);
                        });
                    }
                    break;
                case BPIEvent.HOME_KEY:
                    if (currentState == "partial")
                    {
                        reason = "External";
                        // Also pushes the reason to KPILogger directly, besides storing it for the
                        // next HideMenu.
                        Singleton<KPILogger>.GetInstance().SetHideReason("External");
                    }
                    break;
            }
        }

        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.FAVORITES_MENU_OVERLAY_STATE:
                    FSLogger.DebugC("%s1, %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, currentState, changedValue);
                    // Both checks compare against the previous state, because currentState is only
                    // overwritten after them. Partial to full sends a hide record; full to partial
                    // starts the shown-duration timer.
                    if (currentState == "partial" && changedValue == "full")
                    {
                        reason = "hotkey";
                        FSEventManager.Send<FSEventManager.Object>(delegate(FSEventManager.Object o)
                        {
                            this.HideMenu(lastFocusedLauncherComp);
                        });
                    }
                    else if (currentState == "full" && changedValue == "partial")
                    {
                        lastShowTime = DateTime.Now;
                    }
                    currentState = changedValue;
                    break;
            }
        }

        private int launcherPos(Component comp)
        {
            FSLogger.DebugC("%s1, %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, comp.ID, comp.Parent.ID);
            var cList = comp.Parent.m_control?.listComponent;
            if (cList == null)
            {
                return -1;
            }

            int found = 0;
            int resultPos = 0;
            foreach (Component index in cList)
            {
                if (index == comp)
                {
                    found = 1;
                }
                if (index.Visible == false)
                    continue;
                if (found == 0)
                    ++resultPos;
            }

            int offset = 1; // start from 1
            if (comp.Parent.ClassID == "d/menu.category")
                offset = 2;
            return resultPos + offset;
        }

        /// <summary>
        /// Walks the children of every component under the two launcher groups, skipping invisible
        /// ones and the "d/topmenu" entry. It pipe-joins their content types and URL-encoded
        /// content infos in the same order. It returns one less than the number of entries
        /// appended; for example, three icons give "a|b|c" and return 2.
        /// </summary>
        private int GetMenuIconInfo(out string cTypeList, out string cInfoList)
        {
            int MenuIconCount = 0;
            cTypeList = "";
            cInfoList = "";
            string[] groupIds = { "d/topmenu.layer", "d/menu.category" };
            AppListManager appListMgr = new AppListManager(null);
            foreach (string parentId in groupIds)
            {
                List<Component> listComp = new List<Component>();
                appListMgr.GetComponents(parentId, ref listComp);
                foreach (Component Tilecomp in listComp)
                {
                    List<Component> collectionComp = Tilecomp.ChildAll();
                    foreach (Component comp in collectionComp)
                    {
                        if (comp.Visible == false || comp.ID == "d/topmenu")
                            continue;
                        else
                        {
                            // The separator is decided by the type list alone, so both lists get a
                            // separator at the same points.
                            if (cTypeList.Length != 0)
                            {
                                cTypeList += "|";
                                cInfoList += "|";
                            }
                            cTypeList += comp.ContentType();
                            cInfoList += HttpUtility.UrlEncode(comp.ContentInfo());
                            ++MenuIconCount;
                        }
                    }
                }
            }
            return MenuIconCount - 1;
        }

        /// <summary>
        /// Collects accelerator data from the grandchildren of the given component: each visible
        /// grandchild adds its accelerator type and URL-encoded accelerator info, pipe-separated
        /// like GetMenuIconInfo. A null child list ends the walk early, or skips that child,
        /// leaving empty or partial strings.
        /// </summary>
        private void GetAcceInfo(Component parent, out string aTypeList, out string aInfoList)
        {
            aTypeList = "";
            aInfoList = "";
            List<Component> list1 = parent.ChildAll();
            if (list1 == null)
                return;
            foreach (var list in list1)
            {
                List<Component> accList = list.ChildAll();
                if (accList == null)
                    continue;
                foreach (var comp in accList)
                {
                    if (comp.Visible == false)
                        continue;
                    if (aTypeList.Length != 0)
                    {
                        aTypeList += "|";
                        aInfoList += "|";
                    }
                    aTypeList += comp.AcceleratorType();
                    aInfoList += HttpUtility.UrlEncode(comp.AcceleratorInfo());
                }
            }
            FSLogger.DebugC("AcceleratorTypeList %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, aTypeList);
            FSLogger.DebugC("AcceleratorInfoList %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, aInfoList);
        }
    }
}
