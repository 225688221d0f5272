/*
 * Builds the US settings list. Network comes before sound mode, and caption, audio format, auto
 * motion, color tone and energy saving follow picture size before the postfix.
 */
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorUs : LayerListCreator
    {
        public override List<string> ComponentList()
        {
            FSLogger.DebugC("LayerListCreatorUs start");
            List<string> list = new List<string>();

            AddPrefixComponent(list);
            AddPictureMode(list);
            list.Add(CompSettingSleepTimer.CLASS_ID);
            AddLuxo(list, false);
            AddBTDevice(list);
            AddPictureSetup(list);
            list.Add(NETWORK_CLASS_ID);
            list.Add(CompSettingSoundMode.CLASS_ID);
            AddAITech(list);
            AddGameMode(list);
            AddGameScreenMonitorItems(list);
            AddFlexMoveScreen(list);
            AddSmartMonitorItems(list);
            AddUSBPortChangingSetupItems(list);
            AddPictureSize(list);
            list.Add("s/setting.layer.caption");
            AddDigitalOutputAudioFormat(list);
            AddAutoMotion(list);
            AddColorTone(list);
            // Added without a condition, but RemoveUnsupportedItems drops it again in hospitality
            // mode.
            AddEnergySaving(list);
            AddB2BTVItems(list);
            AddBizTVItems(list);
            AddPostfixComponent(list);
            // Runs last so every removable id added above is already present in the list.
            RemoveUnsupportedItems(list);

            return list;
        }
    }
}
