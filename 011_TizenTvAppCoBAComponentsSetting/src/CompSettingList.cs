/*
 * Cache that always reports three child class IDs in a fixed order: the setting layer, the edit
 * layer and the partner setting layer. The constructor only stores and logs the instance ID.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingList : ComponentCache
    {
        string instanceId;

        public readonly string PARTNER_CLASS_ID = "s/partner.setting.layer";
        public CompSettingList(string instanceId) {
            this.instanceId = instanceId;
            FSLogger.DebugC("instanceId: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, instanceId);
        }
        
        public override bool GetItems(out string[] items)
        {
            items = new string[]
            {
                CompSettingLayer.CLASS_ID,
                CompSettingEditLayer.CLASS_ID,
                PARTNER_CLASS_ID,
            };
            return true;
        }


    }

}
