/*
 * Supplies the child list of the top-level multiview-mobile component: one layer component id.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.MVMobile
{
    internal class CompMVMobileList : ComponentCache
    {
        private string instanceId = null;

        public CompMVMobileList(Component component) : base(component)
        {
            instanceId = component.InstanceID;
        }

        /// <summary>
        /// Always returns true with a single id, built from the layer class id and the instance
        /// name "Left".
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            items = new string[] { Component.ComponentID(CompMVMobileLayer.CLASS_ID, "Left") };
            return true;
        }
    }
}
