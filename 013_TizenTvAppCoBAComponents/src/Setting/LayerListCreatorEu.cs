/*
 * Builds the EU settings list. Compared with the other regions it adds energy saving, subtitle,
 * auto motion, audio language, contrast enhancer, color tone, picture size, pip and color space.
 */
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorEu : LayerListCreator
    {
        public override List<string> ComponentList()
        {
            FSLogger.DebugC("LayerListCreatorEu start");
            List<string> list = new List<string>();

            AddPrefixComponent(list);
            list.Add(CompSettingSleepTimer.CLASS_ID);
            AddPictureMode(list);
            AddLuxo(list, false);
            AddPictureSetup(list);
            AddBTDevice(list);
            list.Add(CompSettingSoundMode.CLASS_ID);
            list.Add(NETWORK_CLASS_ID);
            AddAITech(list);
            AddGameMode(list);
            AddGameScreenMonitorItems(list);
            AddFlexMoveScreen(list);
            AddSmartMonitorItems(list);
            AddUSBPortChangingSetupItems(list);
            AddEnergySaving(list);
            list.Add("s/setting.layer.subtitle");
            AddAutoMotion(list);
            // Audio language is left out only on smart monitors.
            if(!FSSystemProperty.IsSmartMonitor) { list.Add("s/setting.layer.audiolang"); }
            AddDigitalOutputAudioFormat(list);
            list.Add("s/setting.layer.contrastenhancer");
            AddColorTone(list);
            // Added without the ultra-wide check that AddPictureSize applies.
            list.Add(CompSettingPictureSize.CLASS_ID);
            AddPip(list);
            AddColorSpace(list);
            AddB2BTVItems(list);
            AddBizTVItems(list);
            AddPostfixComponent(list);
            // In hospitality mode this also removes the energy-saving and pip items added above.
            RemoveUnsupportedItems(list);

            return list;
        }
    }
}
