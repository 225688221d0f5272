/*
 * Builds the CN settings list. It starts with the common prefix, and Bluetooth devices come before
 * the sleep timer. It has no subtitle, caption, audio-language, pip or energy-saving items, and it
 * ends with the postfix and the hospitality removals.
 */
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorCn : LayerListCreator
    {
        public override List<string> ComponentList()
        {
            FSLogger.DebugC("LayerListCreatorCn start");
            List<string> list = new List<string>();

            AddPrefixComponent(list);
            AddPictureMode(list);
            AddBTDevice(list);
            // False selects the scalemove luxo item, so LightHome devices get it here, after
            // Bluetooth devices.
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
            AddPictureSize(list);
            AddB2BTVItems(list);
            AddBizTVItems(list);
            AddPostfixComponent(list);
            // Kept last so hospitality mode strips network, support and storedemo after they have
            // been added.
            RemoveUnsupportedItems(list);

            return list;
        }
    }
}
