/*
 * Picks where keyboard focus goes when the screen is shown, using the data AppControlConverter
 * stored from the last app control. SetFocusOnShow tries a fixed chain of strategies, and the
 * first one that returns true ends the search. Some strategies send view events for the page to
 * switch or focus, and others call the BPI layer's SetFocus on a component's node. The chain
 * shares the static arg field, which points at the same object as AppControlConverter.arg.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    internal static class FocusPosition
    {
        internal static Tile LastFocusComponent;
        private static AppControlEventArgs arg;

        internal static void SetFocusOnShow()
        {
            using (new CheckTime())
            {
                // A null dictionary means ClearArgs ran or no app control has arrived yet.
                // SetFocusOnLastFocus returns true, so this path returns without logging.
                if (AppControlConverter.arg == null || AppControlConverter.arg.control == null)
                {
                    if (SetFocusOnLastFocus())
                    {
                        return;
                    }
                }
                else
                {
                    // Every strategy below reads this reference, so it must be set before the
                    // chain starts. The order matters: an "exit_key" entry point ends the search
                    // before any source, voice, Bixby, switch-page or priority rule is tried.
                    arg = AppControlConverter.arg;
                    if (SetFocusOnMovingTile())
                    {
                        return;
                    }

                    if (SetFocusOnComponentViaAppControlData())
                    {
                        return;
                    }

                    if (SetFocusByExit())
                    {
                        return;
                    }

                    if (SetFocusOnCurrentSource(true))
                    {
                        return;
                    }

                    if (SetFocusOnVoiceCommand())
                    {
                        return;
                    }

                    if (SetFocusOnBixby())
                    {
                        return;
                    }

                    if (SetFocusBySwithPage())
                    {
                        return;
                    }


                    if (SetFocusByPriority())
                    {
                        return;
                    }

                    // This is the same dictionary AppControlConverter owns, so the shared data is
                    // emptied too. The converter's field stays non-null, though, so the next call
                    // still takes this branch with no keys.
                    arg.control.Clear();
                    arg = null;
                }

                FSLogger.Error("Set Focus Componet does not exist");
            }
        }

        /// <summary>
        /// Only the presence of "appId" matters, not its value. Focus then goes to the page's
        /// focus-priority child, like SetFocusByPriority, except that side focus-in is sent without
        /// its true argument.
        /// </summary>
        private static bool SetFocusOnMovingTile()
        {
            using (new CheckTime())
            {
                string appId = arg.control.GetOrDefault("appId", null);
                if (string.IsNullOrEmpty(appId))
                {
                    return false;
                }

                Entity tile = PageModel.GetInstance().FindFocusPriorityChild();
                if (tile != null)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SWITCH_PAGE, tile.ID);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUEST_SIDE_FOCUS_IN);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs a known caller app. The "__COBA_REQUEST_FOCUS_ON__" value is a tile id, and the
        /// tile gets side focus-in only if PageModel finds it. The group-tag key is read, but it
        /// never changes the result.
        /// </summary>
        private static bool SetFocusOnComponentViaAppControlData()
        {
            if(string.IsNullOrEmpty(arg.CallerAppId))
            {
                FSLogger.Debug("No callerAppID");
                return false;
            }

            string targetComponentID = arg.control.GetOrDefault("__COBA_REQUEST_FOCUS_ON__", null);
            FSLogger.Debug("targetComponentID " + targetComponentID);
            if (!string.IsNullOrEmpty(targetComponentID))
            {
                Tile item;
                item = PageModel.GetInstance().GetTile(targetComponentID);
                FSLogger.Debug("targetComponentID " + targetComponentID);
                if (item != null)
                {
                    FSLogger.Debug("targetComponentID " + targetComponentID);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUEST_SIDE_FOCUS_IN, new ViewEventArgs(false, item));
                    return true;
                }
            }

            string targetGroupTag = arg.control.GetOrDefault("__COBA_REQUEST_FOCUS_GROUPTAG__", null);
            if (!string.IsNullOrEmpty(targetGroupTag))
            {
            }
            return false;
        }
        private static bool SetFocusOnLastFocus()
        {
            return true;
        }

        /// <summary>
        /// Returns true for the "exit_key" entry point without moving focus, which keeps every
        /// later strategy from running.
        /// </summary>
        private static bool SetFocusByExit()
        {
            string entryPoint = arg.control.GetOrDefault("entry_point", null);
            if (string.IsNullOrEmpty(entryPoint) || entryPoint != "exit_key")
            {
                return false;
            }

            FSLogger.Debug("ByExit");
            return true;
        }


        /// <summary>
        /// With checkEntryPoint true, only the "source_key" and "no_sign_popup" entry points pass.
        /// The loop focuses the first item whose WantToFocus returns true, or else the source root.
        /// </summary>
        private static bool SetFocusOnCurrentSource(bool checkEntryPoint)
        {
            FSLogger.Debug("checkEntryPoint: " + checkEntryPoint);

            if (checkEntryPoint)
            {
                string entryPoint = arg.control.GetOrDefault("entry_point", null);
                if (string.IsNullOrEmpty(entryPoint) || (entryPoint != "source_key" && entryPoint != "no_sign_popup"))
                {
                    return false;
                }
            }


            Component sourceRoot = null;
            if (sourceRoot == null)
            {
                FSLogger.Debug("s/source does not exist");
                return false;
            }

            List<Component> items = null;
            if (items == null)
            {
                return false;
            }

            Component itemToFocus = sourceRoot;
            foreach (Component item in items)
            {
                FSLogger.Debug("item ID: " + item);
                int sourceConnectionState = 0;
                if (item.WantToFocus(ref sourceConnectionState))
                {
                    itemToFocus = item;
                    break;
                }
            }

            SetFocus(itemToFocus);
            FSLogger.Debug("SetFocusOnCurrentSource !!!");
            return true;
        }

        /// <summary>
        /// Applies only to launches from "org.tizen.voice-app" with entry point "settings", and
        /// then focuses the first child of the settings layer.
        /// </summary>
        private static bool SetFocusOnVoiceCommand()
        {
            if (arg.CallerAppId != "org.tizen.voice-app")
            {
                return false;
            }

            string entryPoint = arg.control.GetOrDefault("entry_point", null);
            if (string.IsNullOrEmpty(entryPoint) || entryPoint != "settings")
            {
                return false;
            }


            Component settingsRoot = null;
            if (settingsRoot == null)
            {
                FSLogger.Debug("s/setting does not exist");
                return false;
            }

            List<Component> items = settingsRoot?.Child("s/setting.layer")?.ChildAll();
            if (items == null)
            {
                return false;
            }

            Component itemToFocus = items[0];
            SetFocus(itemToFocus);
            FSLogger.Debug("SetFocusOnVoiceCommand !!!");
            return true;
        }

        /// <summary>
        /// Applies only to the two Bixby caller ids. The target component id comes from the Vdb
        /// key, not from the app-control data.
        /// </summary>
        private static bool SetFocusOnBixby()
        {
            if (arg.CallerAppId != "org.tizen.voice-client" && arg.CallerAppId != "org.example.bixby_client_emulator")
            {
                return false;
            }

            string SetFocusCompID = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.coba_vdb_bixby_set_focus_on);
            FSLogger.Debug("SetFocusCompID: " + SetFocusCompID);
            if (SetFocusCompID == null || SetFocusCompID == "")
            {
                return false;
            }


            Component bixbyRoot = PageModel.GetInstance().GetTile(SetFocusCompID)?.ViewPluginEntity as Component;
            if (bixbyRoot == null)
            {
                FSLogger.Debug(SetFocusCompID + " does not exist");
                return false;
            }

            SetFocus(bixbyRoot);
            // Emptying the Vdb value consumes the request, so the same Bixby target is not focused
            // again on a later show.
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.coba_vdb_bixby_set_focus_on, "");
            FSLogger.Debug("SetFocusOnBixby !!!");
            return true;
        }

        /// <summary>
        /// The page switch was already requested in OnAppControlReceived, so this only stops the
        /// chain when "switch_page" is present.
        /// </summary>
        private static bool SetFocusBySwithPage()
        {
            bool ret = false;
            using (new CheckTime())
            {
                string switchPage = arg.control.GetOrDefault("switch_page", null);
                FSLogger.Debug("switchPage " + switchPage);

                if (!string.IsNullOrEmpty(switchPage))
                {
                    FSLogger.Error("Done - Switchpage");
                    ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// The last rule tried: it switches to the page of the model's focus-priority child and
        /// asks for side focus-in on it.
        /// </summary>
        private static bool SetFocusByPriority()
        {
            bool ret = false;
            using (new CheckTime())
            {
                Entity tile = PageModel.GetInstance().FindFocusPriorityChild();
                if(tile != null)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SWITCH_PAGE, tile.ID);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.REQUEST_SIDE_FOCUS_IN, true);
                    ret = true;
                }
            }
            return ret;
        }

        private static void SetFocus(Component component)
        {
            FSLogger.Debug("SetFocus : " + component.Node?.ToString() + ", ID:" + component.ID);
            BPIFactory.GetInstance().SetFocus(component.Node);
        }
    }
}
