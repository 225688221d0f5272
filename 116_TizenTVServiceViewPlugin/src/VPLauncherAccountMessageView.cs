/*
 * Adds a single-line text message along the bottom edge of the launcher content card. Create lets
 * the base build the card, then adds the TextBox to roundCard and fills it. Update reruns the base
 * update and refreshes the message from the entity's UI JSON. Destroy disposes the message before
 * the base tears down the card that holds it.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Launcher tile with an account message: the launcher content card with the message
    /// ("title") written across its bottom.
    /// </summary>
    internal class VPLauncherAccountMessageView : VPLauncherContentView
    {
        public static new readonly string CLASS_ID = "LauncherAccountMessageView";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display an account message launcher in EdenView. LauncherAccountMessageView is the subclass of Content.\n" +
                "@Required Item : focused_icon. Unfosuced_icon, title\n";

        private TextBox message = null;

        public VPLauncherAccountMessageView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPLauncherAccountMessageView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            message = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "message",
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_500",
                PointSize = Constant.T24,
                OverflowOption = 2,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center
            };
            // The label takes neither touch nor tap input.
            message.InputEnabler["Touch"] = false;
            message.InputEnabler["Tap"] = false;
            // roundCard is available only after base.Create has run, and UpdateMessage needs
            // message to be set first.
            roundCard.Add(message);
            UpdateMessage(entity);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateMessage(entity);
        }

        /// <summary>The message fills the card's width in a 5-unit line at its bottom.</summary>
        private void UpdateMessage(Entity entity)
        {
            JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
            // A missing title gives an empty message instead of null.
            message.Text = uiJson["title"]?.ToString() ?? "";
            message.UnitSize = new UnitSize(viewSize.Width, 5);
            // With a card 20 units tall, the line starts at unit 15 and ends at the bottom edge.
            message.UnitPositionY = viewSize.Height - 5;
            message.UpdateLayout();
            // Raised after layout so that it sits above the card's other children.
            message.RaiseToTop();
        }

        public override void Destroy()
        {
            // Disposed before base.Destroy, while roundCard still holds it.
            EraseUtil.DisposeAndEraseComponent(ref message);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
