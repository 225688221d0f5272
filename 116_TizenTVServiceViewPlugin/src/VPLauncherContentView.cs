using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Launcher content tile: the app's artwork on a rounded card sized from the unfocused icon
    /// (the rounded view), the focused icon while the tile has the focus. Subclasses add their
    /// overlays to roundCard and size them from viewSize.
    /// </summary>
    internal class VPLauncherContentView : VPHomeRoundedView
    {
        public static new readonly string CLASS_ID = "Content";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display launcher content in EdenView. Content is the subclass of VPHomeRoundedView.\n" +
                "@Required Item : focused_icon. Unfosuced_icon\n";

        public VPLauncherContentView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPLauncherContentView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            FocusLine = FocusLineEffect.TRANSLUCENT_CURVE;
            UpdateIcon();
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateIcon();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            UpdateIcon();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            UpdateIcon();
        }

        /// <summary>
        /// The card shows the focused icon while focused (the unfocused one when the tile has no
        /// focused icon), else the unfocused icon.
        /// </summary>
        private void UpdateIcon()
        {
            string icon = Focused && !string.IsNullOrEmpty(focusedIcon) ? focusedIcon : unfocusedIcon;
            if (roundCard.PlaneImageResourceURL != (icon ?? ""))
            {
                roundCard.PlaneImageResourceURL = icon;
            }
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
