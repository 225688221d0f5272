/*
 * Builds an icon button with a centred 6-by-6-unit icon and manages one optional tooltip that
 * follows the button's focus. Attaching replaces any earlier tooltip, and the focus overrides show
 * the tooltip on gain and hide it on loss. The tooltip's Target points back at the button while it
 * is attached and is cleared on detach.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX icon button: a plate with its icon (element "Icon") centred on it, and the tooltip
    /// it shows while focused (AttachTooltip).
    /// </summary>
    public partial class ButtonBasicIcon : ButtonBase
    {
        readonly ImageBox icon = new ImageBox
        {
            Name = "Icon",
            PositionUsesPivotPoint = true,
            ParentOrigin = Tizen.NUI.ParentOrigin.Center,
            PivotPoint = Tizen.NUI.PivotPoint.Center,
        };

        public ButtonBasicIcon() : this("C_ButtonBasicIcon_01")
        {
        }

        public ButtonBasicIcon(string themeID) : this(themeID, null)
        {
        }

        /// <summary>
        /// The shorter constructors end here; a null name keeps the base's name.
        /// </summary>
        public ButtonBasicIcon(string preset, string name) : base(preset)
        {
            if (name != null)
            {
                Name = name;
            }
            Focusable = true;
            icon.UnitSize = new UnitSize(6, 6);
            Add(icon);
            RegisterElement("Icon", icon);
        }

        public string IconResourceURL
        {
            get => icon.ResourceUrl;
            set => icon.ResourceUrl = value;
        }

        /// <summary>The icon's size in units.</summary>
        public UnitSize IconSize
        {
            get => icon.UnitSize;
            set => icon.UnitSize = value;
        }

        /// <summary>The tooltip shown by the button while it has the focus.</summary>
        public Tooltip ButtonTooltip { get; private set; }

        public void AttachTooltip(Tooltip tooltip) => AttachTooltip(tooltip, Tooltip.ArrowImagePosition.Bottom);

        public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition arrowPosition)
        {
            // Detaches first, so an earlier tooltip is hidden and loses its Target before the new
            // one takes over. Passing null just detaches.
            DettachTooltip();
            ButtonTooltip = tooltip;
            if (tooltip == null)
            {
                return;
            }
            tooltip.ArrowPosition = arrowPosition;
            tooltip.Target = this;
            // Shown at once if the button is already focused, since OnFocusGained will not run
            // again until focus returns.
            if (HasFocus())
            {
                tooltip.ShowFor(this);
            }
        }

        public void DettachTooltip(Tooltip tooltip)
        {
            // A null argument detaches whatever is attached; a different tooltip leaves the
            // current one in place.
            if (tooltip == null || tooltip == ButtonTooltip)
            {
                DettachTooltip();
            }
        }

        public void DettachTooltip()
        {
            if (ButtonTooltip != null)
            {
                ButtonTooltip.HideFor(this);
                ButtonTooltip.Target = null;
                ButtonTooltip = null;
            }
        }

        public override void OnFocusGained()
        {
            base.OnFocusGained();
            ButtonTooltip?.ShowFor(this);
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
            ButtonTooltip?.HideFor(this);
        }
    }
}
