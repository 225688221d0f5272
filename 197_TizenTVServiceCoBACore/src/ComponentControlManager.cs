/*
 * Tracks which components are hidden and which caller hid each one, and shows or hides them by
 * setting Visible on every component the app list returns for an id. A disable request records the
 * caller against the component id, and an enable request removes that record. The manager
 * subscribes to ApplicationTerminated when it is constructed and unsubscribes in its finalizer.
 * When an application terminates, every component that application disabled is made visible again,
 * so a hide does not outlive the app that asked for it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;


namespace Tizen.TV.Service.CoBA.Core {
    /// <summary>
    /// Control Component Visibility
    /// </summary>
    internal sealed class ComponentControlManager : Singleton<ComponentControlManager> {

        /// <summary>
        /// Maps a disabled component id to the caller id that disabled it. There is one entry per
        /// component, so a later caller's disable is ignored and the first caller stays recorded as
        /// owner.
        /// </summary>
        private Dictionary<string, string> disabledList = new Dictionary<string, string>();

        private ComponentControlManager() {
            ApplicationManager.ApplicationTerminated += TerminateHandler;
        }

        ~ComponentControlManager() {
            ApplicationManager.ApplicationTerminated -= TerminateHandler;
            disabledList.Clear();
            disabledList = null;
        }

        public void MakeComponentDisable(string compId, string callerId) {
            if (disabledList.ContainsKey(compId)) {
                FSLogger.InfoC("%s1, Already disabled", s1: compId);
                return;
            }

            disabledList.Add(compId, callerId);
            SetVisiblity(compId, false);
        }

        /// <summary>
        /// callerId is not compared here, so any caller can re-enable a component that another
        /// caller disabled.
        /// </summary>
        public void MakeComponentEnable(string compId, string callerId) {
            if (!disabledList.ContainsKey(compId)) {
                FSLogger.InfoC("%s1, Already enabled", s1: compId);
                return;
            }

            disabledList.Remove(compId);
            SetVisiblity(compId, true);
        }

        private void SetVisiblity(string compId, bool enable) {
            List<Component> items = new List<Component>();
            // GetComponents fills items with the components matching compId; if none match, the
            // count is 0 and the loop below does nothing.
            AppListManager.GetInstance().GetComponents(compId, ref items);
            FSLogger.DebugC("%d1 items found", items.Count);

            foreach (Component component in items) {
                // Each matching component gets the new Visible value and then has UpdateAll called
                // on it.
                component.Visible = enable;
                component.UpdateAll();
            }
        }

        private void TerminateHandler(object sender, Tizen.Applications.ApplicationTerminatedEventArgs arg) {
            string appId = arg.ApplicationRunningContext.ApplicationId;
            FSLogger.DebugC("Terminated app : %s1", s1: appId);

            // Keys are collected first because removing entries from a Dictionary while
            // enumerating it throws InvalidOperationException.
            List<string> enableRequested = new List<string>();

            // Find requested component id list and enable
            foreach (KeyValuePair<string, string> pair in disabledList) {
                if (pair.Value == appId) {
                    enableRequested.Add(pair.Key);
                }
            }

            // Remove terminated items
            foreach (string compId in enableRequested) {
                FSLogger.DebugC("Enable: %s1", s1: compId);
                disabledList.Remove(compId);
                SetVisiblity(compId, true);
            }
        }
    }
}
