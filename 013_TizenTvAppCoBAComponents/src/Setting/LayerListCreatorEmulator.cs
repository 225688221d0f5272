/*
 * Builds a short list for the emulator without the common prefix or postfix. It starts with sound
 * output, caption and sleep timer, adds gated test items and storedemo, then applies the
 * hospitality removals.
 */
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorEmulator : LayerListCreator
    {
        public override List<string> ComponentList()
        {
            List<string> list = new List<string>
            {
                CompSettingSoundOutput.CLASS_ID,
                "s/setting.layer.caption",
                CompSettingSleepTimer.CLASS_ID
            };

            // Test product specific menus here
            AddDigitalOutputAudioFormat(list);
            AddPictureSize(list);
            AddB2BTVItems(list);
            AddBizTVItems(list);

            // Storedemo is added directly rather than through AddPostfixComponent, so support and
            // more are absent.
            list.Add("s/setting.layer.storedemo");

            RemoveUnsupportedItems(list);
            return list;
        }
    }
}
