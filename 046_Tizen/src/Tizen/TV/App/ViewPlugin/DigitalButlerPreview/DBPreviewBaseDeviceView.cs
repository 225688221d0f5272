/*
 * Base class for the device and scene preview cards. RegisterPreset sets up the color chips and
 * registers the tile preset under the same name the constructor passes to the base card, so it has
 * to run before any card is built. Focus events are logged and forwarded, selection becomes a base
 * click, and focus changes refresh the layout.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    internal class DBPreviewBaseDeviceView : CustomDeviceCardView
    {
        /// <summary>
        /// Guards RegisterPreset so the color chips and the preset are set up once per process;
        /// later calls do nothing.
        /// </summary>
        static bool registerPresetTag;
        public static new void RegisterPreset()
        {
            if (registerPresetTag == false)
            {
                Globals.CreateSmartThingsColorChip();
                PresetManager.RegisterPreset("DeviceCardTilePreset", typeof(DeviceCardTilePreset));
                registerPresetTag = true;
            }
        }

        public DBPreviewBaseDeviceView() : base("DeviceCardTilePreset")
        {
            PreviewLogger.Info(" DB: DBPreviewBaseDeviceView ");
        }

        public override void OnItemFocusLost(object sender, EventArgs e)
        {
            PreviewLogger.Info(" DB: OnItemFocusLost ");
            base.OnItemFocusLost(sender, e);
        }

        public override void OnItemFocusGained(object sender, EventArgs e)
        {
            PreviewLogger.Info(" DB: OnItemFocusGained ");
            base.OnItemFocusGained(sender, e);
        }
        protected override void Dispose(DisposeTypes type)
        {
            base.Dispose(type);
        }

        /// <summary>
        /// Only logs and does not call the base version; the device and scene cards override both
        /// data methods with real parsing.
        /// </summary>
        public override void BindItemData(object data)
        {
            PreviewLogger.Info(" DB: BindItemData >>>> ");
        }
        public override void UpdateItemData(object data)
        {
            PreviewLogger.Info(" DB: UpdateItemData >>>> ");
        }

        public override void OnSelected()
        {
            base.OnClicked(false);
        }

        /// <summary>
        /// After relayout, lifts the focused card above its siblings so it is drawn on top.
        /// </summary>
        public override void OnFocused()
        {
            base.OnFocused();
            UpdateLayout();
            RaiseToTop();
        }

        public override void OnUnfocused()
        {
            base.OnUnfocused();
            this.UpdateLayout();
        }
    }
}
