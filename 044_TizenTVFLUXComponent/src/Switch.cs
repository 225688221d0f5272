/*
 * Toggles Checked on each Return key-down and raises Execute; IsOn is only another name for
 * Checked.
 */
namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX on/off switch: Return turns it over (Checked is on).</summary>
    public partial class Switch : Component
    {
        public Switch(string preset) : base(preset)
        {
        }

        public bool IsOn
        {
            get => Checked;
            set => Checked = value;
        }

        public override bool OnKey(Tizen.NUI.Key key)
        {
            // While the switch is focusable and enabled, Return is swallowed on both down and up;
            // other keys go to the base handler.
            if (key.KeyPressedName == "Return" && Focusable && !Disabled)
            {
                if (key.State == Tizen.NUI.Key.StateType.Down)
                {
                    // Each press flips the state, so two presses bring it back to where it
                    // started.
                    Checked = !Checked;
                    RaiseExecute();
                }
                return true;
            }
            return base.OnKey(key);
        }
    }
}
