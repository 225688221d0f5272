/*
 * Shows a channel tile whose only extra content is a channel name, centred in a text box inside
 * the inherited image tile. Create fixes the view size first, then lets the base build the tile,
 * then attaches the text box, then fills it through UpdateView. Update repeats the same data step
 * after the base has refreshed. The text box follows the tile's focus state, and it is disposed
 * before the base tears the tile down.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeLiveTVDefaultChView : VPHomeImageTileBottom06
    {
        public static readonly string CLASS_ID = "LiveTVDefaultChPreview";

        public static readonly string DOXYGEN = "This ViewPlugin is used to display default channel in LiveTV. LiveTVDefaultChPreview is the Subclass of IconPreview.\n" +
                "@Required Item : focused_icon, unfocused_icon\n" +
                "@Optional Item : title, subtitle\n" +
                "@Extension : channel_name";

        protected string channelName;
        /// <summary>
        /// Fixed footprint of 20 by 26 units, used as the view size no matter what the entity
        /// carries.
        /// </summary>
        private UnitSize channelIconSize = new UnitSize(20, 26);
        private TextBox channelTextBox = null;
        public VPHomeLiveTVDefaultChView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC();
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            return new VPHomeLiveTVDefaultChView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC($"Create: {ClassID} - {InstanceID}");
            // Set before base.Create runs; UpdateView later copies ViewSize onto MyFluxView, so
            // both use this size.
            ViewSize = channelIconSize;

            base.Create(myView, entity);
            // The 12 by 5 unit text box is centred on its parent through the centre pivot and
            // parent origin.
            channelTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(12, 5),
                ThemeTextColorPreset = "CP_Info190",
                PointSize = Constant.T24,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            // The text box takes neither touch nor tap input.
            channelTextBox.InputEnabler["Touch"] = false;
            channelTextBox.InputEnabler["Tap"] = false;
            (imageTile.GetElement("AdditionalInfo2") as ImageTileBasic)?.Add(channelTextBox);
            UpdateView(entity);
        }

        public override void Destroy()
        {
            FSLogger.DebugC($"Destroy {ClassID} - {InstanceID}");
            // Disposed before base.Destroy, while the tile that holds it still exists.
            EraseUtil.DisposeAndErase(ref channelTextBox);
            base.Destroy();
        }

        private void UpdateView(Entity entity)
        {
            JObject obj = JObject.Parse(entity?.CurrentElement?.UIJson);
            MyFluxView.UnitSize = ViewSize;
            // The extension object is optional; with no "extension" key this is null.
            LiveTVDefaultChExtension extension = obj["extension"]?.ToObject<LiveTVDefaultChExtension>();

            // A missing extension or a missing channel_name both give an empty string, so the text
            // box is cleared rather than keeping an old name.
            channelName = extension?.channel_name ?? string.Empty;
            channelTextBox.Text = channelName;
            // Keeps the name above sibling elements that the base may have added to the same tile.
            channelTextBox.RaiseToTop();

            imageTile.UpdateLayout();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            // Focus goes to the text box before the base handles focus; on unfocus the order is
            // reversed.
            channelTextBox.SetFocus();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            channelTextBox.KillFocus();
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC($"Update {ClassID} - {InstanceID}");
            // The base refreshes first, then the channel name is applied again on top of its
            // result.
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Target for ToObject on the "extension" JSON; only channel_name is read from it.
        /// </summary>
        internal class LiveTVDefaultChExtension
        {
            public string channel_name { get; set; }
        }
    }
}
