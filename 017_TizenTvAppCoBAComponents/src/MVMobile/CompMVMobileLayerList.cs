/*
 * Lists the children of a multi-view layer as two tile component IDs, both built from
 * CompMVMobileTile's class ID, one with the mobile instance ID and one with the PC instance ID, in
 * that order.
 */
namespace Tizen.Tv.App.CoBA.Components.MVMobile
{
    public class CompMVMobileLayerList : Tizen.TV.Service.CoBA.Core.ComponentCache
    {
        string instanceId = null;
        public CompMVMobileLayerList(Tizen.TV.Service.CoBA.Core.Component component) : base(component) 
        {
            instanceId = component.InstanceID;
        }
        public override bool GetItems(out string[] items)
        {
            items = new string[] {
                Tizen.TV.Service.CoBA.Core.Component.ComponentID(CompMVMobileTile.CLASS_ID, Globals.INSTANCE_ID_MOBILE),
                Tizen.TV.Service.CoBA.Core.Component.ComponentID(CompMVMobileTile.CLASS_ID, Globals.INSTANCE_ID_PC)
            };
            return true;
        }
    }
}
