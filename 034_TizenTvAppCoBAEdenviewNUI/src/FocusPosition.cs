/*
 * Decides where focus lands each time the view is shown. SetFocusOnShow reads app-control JSON
 * from the Vdb singleton and turns it into a string dictionary. Without it, the priority category
 * is tried, then the last focus. With it, a fixed chain of handlers runs in order and the first to
 * return true wins. Handlers mostly act by sending MOVING_FOCUS, SIDEBAR_FOCUS or
 * FOCUS_ON_FROM_KEY view events, while the Bixby path calls BPIFactory directly. The static fields
 * CategoryIdByPriority and LastFocusComponent carry state between shows.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
// No part declares Tizen.TV.Service.CoBA.Business; the file names none of its types so far. using Tizen.TV.Service.CoBA.Business;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using Component = Tizen.TV.Service.CoBA.Core.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI {
    static class FocusPosition 
    {
        /// <summary>
        /// Read only by SetFocusOnLastFocus. It decides whether a recent-app partial show is
        /// promoted to a full show, and any tile with the recent PIG ID is excluded.
        /// </summary>
        internal static Tile LastFocusComponent = null;
        /// <summary>
        /// A pending sidebar category. When set and no app control arrives, SetFocusByPriority is
        /// tried before the last focus. SetFocusByPriority resets it to null after every call, so a
        /// value is used at most once.
        /// </summary>
        internal static string CategoryIdByPriority = null;

        internal static void SetFocusOnShow()
        {
            using (new CheckTime())
            {
                AppControlEventArgs externalArg = null;
                // A null result leaves externalArg null, which sends the show down the
                // no-app-control branch below.
                var AppControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControl);
                if (null != AppControlData) {
                    // The JSON must be a flat object of string values. If the stored text is the
                    // literal null, the dictionary is null, and the check below treats that the
                    // same as having no data.
                    Dictionary<string, string> AppControl = JsonConvert.DeserializeObject<Dictionary<string, string>> (AppControlData);
                    externalArg = new AppControlEventArgs() { 
                        control = AppControl,
                        CallerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId)
                    };
                }

                // Covers both missing app-control data and JSON that deserialized to null.
                if (externalArg?.control == null)
                {
                    if (!string.IsNullOrEmpty(CategoryIdByPriority))
                    {
                        if (SetFocusByPriority())
                        {
                            return;
                        }
                    }

                    // SetFocusOnLastFocus returns true on every path, so this branch never reaches
                    // the error log and default focus below.
                    if (SetFocusOnLastFocus())
                    {
                        return;
                    }
                }
                else
                {
                    // Order decides conflicts because the first handler to claim focus ends the
                    // chain. For example, a control holding both appId and entry_point=exit_key is
                    // handled as a moving tile, and SetFocusByExit never runs.
                    if (SetFocusOnMovingTile(externalArg))
                        return;


                    if (SetFocusOnComponentViaAppControlData(externalArg))
                    {
                        return;
                    }

                    if (SetFocusByExit(externalArg))
                    {
                        return;
                    }

                    if (SetFocusByAndriodMenuKey(externalArg, true))
                    {
                        return;
                    }

                    if (SetFocusOnCurrentSource(externalArg, true))
                    {
                        return;
                    }

                    if (SetFocusByMultiViewKey(externalArg, true))
                    {
                        return;
                    }

                    if (SetFocusOnSetting(externalArg, true))
                    {
                        return;
                    }

                    if (SetFocusOnBixby(externalArg))
                    {
                        return;
                    }

                    if (SetFocusBySwitchPage(externalArg))
                    {
                        return;
                    }

                    // Runs last in the chain. With no pending category, it computes one from the
                    // current root.
                    if (SetFocusByPriority())
                    {
                        return;
                    }
                }
                // Reached only from the app-control branch, when every handler above declined.
                FSLogger.ErrorC("Set Focus Componet does not exist");
                SetDefaultFocus();

                if (externalArg != null) {

                    // Empties the deserialized dictionary once no handler has used it.
                    externalArg.control?.Clear();
                    externalArg = null;
                }
                
            }
        }

        /// <summary>
        /// Claims focus when appId is non-empty, or when addSource is exactly "true". The
        /// comparison is case-sensitive, so {"addSource":"True"} with no appId returns false.
        /// </summary>
        private static bool SetFocusOnMovingTile(AppControlEventArgs arg)
        {
            using (new CheckTime())
            {
                var moveAppId = GenericExtension.GetOrDefault(arg.control, "appId");
                if (string.IsNullOrEmpty(moveAppId))
                {
                    var _addSource = GenericExtension.GetOrDefault(arg.control, "addSource");
                    if (string.IsNullOrEmpty(_addSource) || (_addSource != "true"))
                    {
                        return false;
                    }
                }
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MOVING_FOCUS, true);
                return true;
            }
        }
				
		private static void SetDefaultFocus()
		{FSLogger.DebugC("");		  
		}

        /// <summary>
        /// Needs a caller app ID. It first tries a component ID given directly, then a group tag
        /// that PreviewManager resolves to a stored ComponentID.
        /// </summary>
        private static bool SetFocusOnComponentViaAppControlData(AppControlEventArgs arg)
        {
            if (string.IsNullOrEmpty(arg.CallerAppId))
            {
                FSLogger.DebugC("No callerAppID");
                return false;
            }
            var COBA_setFocus = GenericExtension.GetOrDefault(arg.control, "__COBA_REQUEST_FOCUS_ON__");
            if (SetFocusToTileUsingID(COBA_setFocus))
            {
                return true;
            }

            var COBA_setFocusGroupTag = GenericExtension.GetOrDefault(arg.control, "__COBA_REQUEST_FOCUS_GROUPTAG__");
            if (!string.IsNullOrEmpty(COBA_setFocusGroupTag))
            {
                PreviewManager manager = new PreviewManager();
                // Starts empty, so if Get leaves it unchanged, SetFocusToTileUsingID declines and
                // this method returns false.
                string componentID = "";
                manager.Get(COBA_setFocusGroupTag, "ComponentID", ref componentID);
                if (SetFocusToTileUsingID(componentID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends MOVING_FOCUS with the ID only when NewPageModel knows the tile. An empty or
        /// unknown ID returns false without sending any event.
        /// </summary>
        static bool SetFocusToTileUsingID(string componentId)
        {
            if(!string.IsNullOrEmpty(componentId))
            {
                Tile tile = NewPageModel.GetInstance().GetTile(componentId);
                if (null != tile)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MOVING_FOCUS, new ViewEventArgs(false,componentId));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Three outcomes. With no selected page tile, it focuses the sidebar default and returns
        /// at once. With the sidebar focused, it refocuses the selected page entry. Otherwise it
        /// may promote a partial recent-app show to full. The last two cases then send MOVING_FOCUS
        /// with false.
        /// </summary>
        private static bool SetFocusOnLastFocus()
        {
            if (string.IsNullOrWhiteSpace(CurrentStateManager.SelectedPageTile?.ID))
            {
                FSLogger.InfoC("switch page");
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SIDEBAR_FOCUS, Singleton<PresentationData>.GetInstance().GetSidebarDefaultFocus());
                return true;
            }

            if (CurrentState.IsFocused(FocusType.Sidebar))
            {
                FSLogger.InfoC("switch page");
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SIDEBAR_FOCUS, CurrentStateManager.SelectedPageTile?.ID);

            }
            else
            {
                if (CurrentState.ShownWithRecentApp == RecentAppSupportType.Recent)
                {
                    // Promotion needs all three conditions: a remembered component, that component
                    // not being the recent PIG tile, and the state still being "partial".
                    if (null != LastFocusComponent &&
                        LastFocusComponent.ID != "s/livetv.recent_pig@Recent" &&
                        CurrentState.CurrentShowState == "partial")
                    {
                        FSLogger.InfoC("LastFocusComponent[%s1]",LastFocusComponent.ID);
                        CurrentState.CurrentShowState = "full";
                    }
                }
            }
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MOVING_FOCUS, false);
            FSLogger.DebugC("SetFocusOnLastFocus");
            return true;
        }

        /// <summary>
        /// An exit_key entry point claims focus through SetFocusOnLastFocus, which always reports
        /// success.
        /// </summary>
        private static bool SetFocusByExit(AppControlEventArgs arg)
        {
            var entryPoint = GenericExtension.GetOrDefault(arg.control, "entry_point");
            if (string.IsNullOrEmpty(entryPoint) || entryPoint != "exit_key")
            {
                return false;
            }

            FSLogger.DebugC("ByExit");
            return SetFocusOnLastFocus();
        }

        /// <summary>
        /// Returns the result of SendViewEvent, so a matching androidmenu_key can still decline and
        /// let the chain continue. Passing false for checkEntryPoint always declines.
        /// </summary>
        private static bool SetFocusByAndriodMenuKey(AppControlEventArgs arg, bool checkEntryPoint)
        {
            if (checkEntryPoint)
            {
                string entryPoint = GenericExtension.GetOrDefault(arg.control, "entry_point");
                FSLogger.DebugC("entry_point = %s1", entryPoint);
                if (string.IsNullOrEmpty(entryPoint) || entryPoint != "androidmenu_key")
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_FROM_KEY, new ViewEventArgs(entryPoint, null));
            }
            return false;
        }

        private static bool SetFocusOnCurrentSource(AppControlEventArgs arg, bool checkEntryPoint)
        {
            FSLogger.DebugC("checkEntryPoint: %s1", checkEntryPoint ? "T" : "F");
            // A FocusToSystemByKey value takes precedence over the entry point and always claims
            // focus. FocusTileID is passed along even when it is absent (null).
            var FocusToSystemByKey = GenericExtension.GetOrDefault(arg.control, "FocusToSystemByKey");
            if (!string.IsNullOrEmpty(FocusToSystemByKey))
            {
                var oobjFocusTileID = GenericExtension.GetOrDefault(arg.control, "FocusTileID");
                FSLogger.ErrorC("tile id : %s1",oobjFocusTileID);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_FROM_KEY, new ViewEventArgs(FocusToSystemByKey, oobjFocusTileID));
                return true;
            }
            if (checkEntryPoint)
            {
                string entryPoint = GenericExtension.GetOrDefault(arg.control, "entry_point");
                // Accepts either source_key or no_sign_popup. Any other entry point lets the chain
                // continue.
                if (string.IsNullOrEmpty(entryPoint) || (entryPoint != "source_key" && entryPoint != "no_sign_popup"))
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_FROM_KEY, new ViewEventArgs(entryPoint, null));
            }
            return false;
        }

        /// <summary>
        /// Same pattern as the other entry-point handlers, matching only multiview_key and
        /// returning the event-send result.
        /// </summary>
        static bool SetFocusByMultiViewKey(AppControlEventArgs arg, bool checkEntryPoint)
        {
            FSLogger.DebugC("checkEntryPoint: %s1", checkEntryPoint ? "T" : "F");
            if (checkEntryPoint)
            {
                string entryPoint = GenericExtension.GetOrDefault(arg.control, "entry_point");
                if (string.IsNullOrEmpty(entryPoint) || entryPoint != "multiview_key")
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_FROM_KEY, new ViewEventArgs(entryPoint, null));
            }
            return false;
        }

        /// <summary>
        /// Matches only the settings entry point and forwards it as a FOCUS_ON_FROM_KEY event.
        /// </summary>
        private static bool SetFocusOnSetting(AppControlEventArgs arg, bool checkEntryPoint)
        {
            FSLogger.DebugC("checkEntryPoint: %s1", checkEntryPoint ? "T" : "F");
            if (checkEntryPoint)
            {
                string entryPoint = GenericExtension.GetOrDefault(arg.control, "entry_point");
                if (string.IsNullOrEmpty(entryPoint) || entryPoint != "settings")
                {
                    return false;
                }
                return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_ON_FROM_KEY, new ViewEventArgs(entryPoint, null));
            }
            return false;
        }

        private static bool SetFocusOnBixby(AppControlEventArgs arg)
        {
            // Only the two listed caller IDs qualify. Any other caller, including a null one,
            // declines at once.
            if (arg.CallerAppId != "org.tizen.voice-client" && arg.CallerAppId != "org.example.bixby_client_emulator")
            {
                return false;
            }

            string compId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.SetFocusCompID);
            FSLogger.DebugC("SetFocusCompID: %s1", compId);
            if (null == compId || compId == "")
            {
                return false;
            }
            // The tile must exist and its ViewPluginEntity must be a Component. Otherwise the
            // handler declines, and the stored ID is left in place.
            Component component = NewPageModel.GetInstance().GetTile(compId)?.ViewPluginEntity as Component;
            if (null == component)
            {
                FSLogger.DebugC("%s1 does not exist", compId);
                return false;
            }

            SetFocus(component);

            // Clears the stored ID after use, so a later show from the same caller does not
            // refocus the same component.
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.SetFocusCompID, "");
            FSLogger.DebugC("SetFocusOnBixby !!!");

            return true;
        }

        /// <summary>
        /// Sends no event. A non-empty switch_page value alone claims focus, which stops the chain
        /// before SetFocusByPriority.
        /// </summary>
        private static bool SetFocusBySwitchPage(AppControlEventArgs arg)
        {
            bool focusSet = false;
            using (new CheckTime())
            {
                var switchPage = GenericExtension.GetOrDefault(arg.control, "switch_page");
                FSLogger.DebugC("switchPage %s1", switchPage);
                if (!string.IsNullOrEmpty(switchPage))
                {
                    FSLogger.ErrorC("Done - Switchpage");
                    focusSet = true;
                }
            }
            return focusSet;
        }
        
        private static bool SetFocusByPriority()
        {
            bool focusSet = false;
            using (new CheckTime())
            {
                // Lazily finds a category: it refreshes the presentation root, then asks
                // NewPageModel for the focus-priority child. A null root or no match leaves the ID
                // null.
                if (string.IsNullOrEmpty(CategoryIdByPriority))
                {
                    Singleton<PresentationData>.GetInstance().UpdateRoot();
                    Tile root = Singleton.Resolve<FullViewModel>()?.GetRoot();
                    Tile categoryByPriority = NewPageModel.GetInstance().FindFocusPriorityChild(root);
                    CategoryIdByPriority = categoryByPriority?.ID;
                }
                if (!string.IsNullOrEmpty(CategoryIdByPriority))
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SIDEBAR_FOCUS, CategoryIdByPriority);
                    // Focuses the sidebar category first, then sends MOVING_FOCUS with true.
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MOVING_FOCUS, true);
                    focusSet = true;
                }
                // Cleared whether or not focus was set, so the next show computes the category
                // afresh unless someone sets it again.
                CategoryIdByPriority = null;
            }
            return focusSet;
        }

        /// <summary>
        /// Logs the component's node and ID, then hands the node to BPIFactory to take focus.
        /// </summary>
        private static void SetFocus(Component component)
        {
            FSLogger.DebugC("Node: %s1", component.Node?.ToString());
            FSLogger.DebugC("ID: %s1", component.ID);
            BPIFactory.GetInstance().SetFocus(component.Node);
        }
    }
}
