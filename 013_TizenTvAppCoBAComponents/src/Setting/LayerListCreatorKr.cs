/*
 * Builds the KR settings list. It is the CN order with picture size added unconditionally before
 * the hospitality and BizTV items, then postfix and removals.
 */
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorKr : LayerListCreator
    {
        public override List<string> ComponentList()
        {
            FSLogger.DebugC("LayerListCreatorKr start");
            List<string> list = new List<string>();
            AddPrefixComponent(list);

            AddPictureMode(list);
            AddBTDevice(list);
            AddLuxo(list, false);
            list.Add(CompSettingSleepTimer.CLASS_ID);
            AddPictureSetup(list);
            list.Add(CompSettingSoundMode.CLASS_ID);
            AddAITech(list);
            list.Add(NETWORK_CLASS_ID);
            AddGameMode(list);
            AddGameScreenMonitorItems(list);
            AddFlexMoveScreen(list);
            AddSmartMonitorItems(list);
            AddUSBPortChangingSetupItems(list);
            // Added directly, not through AddPictureSize, so it appears whether or not the monitor
            // is ultra-wide.
            list.Add(CompSettingPictureSize.CLASS_ID);
            AddB2BTVItems(list);
            AddBizTVItems(list);
            AddPostfixComponent(list);
            RemoveUnsupportedItems(list);

            return list;
        }
    }
}
