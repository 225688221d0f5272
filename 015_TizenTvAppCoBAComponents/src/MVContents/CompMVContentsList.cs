/*
 * Supplies the child component IDs for the multiview contents component. It adds a source layer
 * unless the instance ID is "graphic". It also adds a CompMVContentsLayer with the same instance
 * ID when system info reports multiview app support. That flag is read on the first GetItems call
 * and cached for the life of the object.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.MVContents
{
    /// <summary>
    /// CompMVContentsList should list directly child components of this component.
    /// </summary>
    internal class CompMVContentsList : ComponentCache
    {
        private static readonly string FMS_MULTIVIEW_APPS_SUPPORT = "com.quavilor/featureconf/multiview.apps_support";

        private string instanceId = null;
        private bool checkFMSSupport = false;
        private bool isAppSupport = true;
        private bool isGraphicOnly = false;

        public CompMVContentsList(Component component) : base(component)
        {
            instanceId = component.InstanceID;
            isGraphicOnly = instanceId.Equals("graphic");
        }

        public override bool GetItems(out string[] items)
        {
            // Later calls reuse the cached flag, so a change in the setting is not seen by this
            // object.
            if (checkFMSSupport == false)
            {
                isAppSupport = m_CheckFMSSupport();

                checkFMSSupport = true;
            }

            List<string> temp = new List<string>();

            if (isGraphicOnly == false)
            {
                temp.Add(Component.ComponentID("s/source.layer", "noapp+tvplus+msLayer"));
            }

            if (isAppSupport == true)
            {
                temp.Add(Component.ComponentID(CompMVContentsLayer.CLASS_ID, instanceId));
            }

            // For example, instance "graphic" with support off yields an empty array, and the
            // method still returns true.
            items = temp.ToArray();

            return true;
        }

        /// <summary>
        /// A failed read is logged and treated as unsupported, which leaves out the app layer.
        /// </summary>
        private bool m_CheckFMSSupport()
        {
            FSLogger.Error("m_CheckFMSSupport");
            bool result = false;
            try
            {
                result = Config.system_info.GetCustomBoolean(FMS_MULTIVIEW_APPS_SUPPORT);
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail to get 'multiview.apps_support'. error {e.Message}");
            }

            FSLogger.Error($"FMS_MULTIVIEW_APPS_SUPPORT is {result}");

            return result;
        }
    }
}
