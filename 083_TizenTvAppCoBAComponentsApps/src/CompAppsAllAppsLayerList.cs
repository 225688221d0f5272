/*
 * Supplies the child component ids for the all-apps layer: a single id built by
 * Component.ComponentID from CompAppsAllApps.CLASS_ID and a fixed instance id.
 */
using System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.CapabilityManager;

namespace Tizen.Tv.App.CoBA.Components.Apps {
    public class CompAppsAllAppsLayerList : ComponentCache {
        
        /// <summary>
        /// Always returns true; if building the id throws, the exception is logged and items is
        /// null.
        /// </summary>
        public override bool GetItems(out string[] items) {
            items = GetAppsChildrenID();
            return true;
        }

        private string[] GetAppsChildrenID() {
            string[] ret = null;
            try {
                ret = new string[] {
                    Component.ComponentID(CompAppsAllApps.CLASS_ID, "123456")
                }; // DO NOT CHANGE THIS
            } catch(Exception e) {
                FSLogger.Exception(e);
            }
            return ret;
        }
    }
}
