/*
 * Shows a transparent view with a 4-pixel border whose colour follows a theme colour chip. Setting
 * ThemeLineColorChip stores the chip name and maps it onto the view's BorderColor through the
 * shared theme helper. ApplyStateColor switches between two fixed chip names for the focused and
 * unfocused states. An explicit dispose removes that mapping before the base dispose runs.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class InnerLine : Component
    {

        private string themeLineColorChip = "CC_Point11100";

        public InnerLine()
        {
            Initialize();
        }

        /// <summary>
        /// Line Color Theme ColorChip Setter/Getter
        /// </summary>
        public string ThemeLineColorChip
        {
            get => themeLineColorChip;
            set
            {
                themeLineColorChip = value;
                // The chip is mapped again on every set, even when the name has not changed.
                ThemeHelper.Instance.MapColorChip(this, "BorderColor", themeLineColorChip);
            }
        }

        /// <summary>
        /// Change Line Color Chip depends on state 
        /// </summary>
        /// <param name="isFocused">focused or not</param>
        public void ApplyStateColor(bool isFocused)
        {
            if (isFocused)
            {
                ThemeLineColorChip = "CC_Basic1100";
            }
            else
            {
                ThemeLineColorChip = "CC_Point11100";
            }
        }

        /// <summary>
        /// Overriden method which disposes the object
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            // Only an explicit dispose clears the field and the BorderColor mapping; any other
            // dispose type goes straight to the base.
            if (type == DisposeTypes.Explicit)
            {
                themeLineColorChip = null;
                ThemeHelper.Instance.UnMapColorChip(this, "BorderColor");
            }
            base.Dispose(type);
        }

        private void Initialize()
        {
            BackgroundColor = Color.Transparent;
            BorderWidth = 4;
            // Goes through the property rather than the field, because only the setter registers
            // the mapping; the field initializer alone maps nothing.
            ThemeLineColorChip = "CC_Point11100";
        }

    }
}
