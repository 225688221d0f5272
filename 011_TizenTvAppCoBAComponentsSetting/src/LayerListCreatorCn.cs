/*
 * Builds the setting layer list for the Cn creator. Example with light-home off, picture mode
 * supported, the manufacturer check passing and the support flag off: multiview, sound output,
 * picture mode, BT device list, sleep timer, picture setup, sound mode, AI tech, network, game
 * mode, energy saving solution, support, more, store demo.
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

            var componentList = new List<string>();

            AddPrefixComponent(componentList);
            AddPictureMode(componentList);
            AddBTDevice(componentList);
            AddLuxo(componentList, false);
            componentList.Add(CompSettingSleepTimer.CLASS_ID);
            AddPictureSetup(componentList);
            componentList.Add(CompSettingSoundMode.CLASS_ID);
            componentList.Add(AITECH_CLASS_ID);
            componentList.Add(NETWORK_CLASS_ID);
            AddGameMode(componentList);
            componentList.Add(CompSettingEnergySavingSolution.CLASS_ID);
            AddPostfixComponent(componentList);

            return componentList;
        }
    }
}
