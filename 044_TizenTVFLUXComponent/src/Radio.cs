/*
 * Handles Return on a radio button: a key-down checks it and raises Execute, and the matching
 * key-up is consumed as well.
 */
namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX radio button: Return checks it (it stays checked).</summary>
    public partial class Radio : Component
    {
        public Radio(string preset) : base(preset)
        {
        }

        public override bool OnKey(Tizen.NUI.Key key)
        {
            // While the radio is focusable and enabled, Return is swallowed on both down and up.
            // Any other key, or Return on a disabled radio, goes to the base handler.
            if (key.KeyPressedName == "Return" && Focusable && !Disabled)
            {
                if (key.State == Tizen.NUI.Key.StateType.Down)
                {
                    // Nothing here unchecks, so a second press only raises Execute again.
                    Checked = true;
                    RaiseExecute();
                }
                return true;
            }
            return base.OnKey(key);
        }
    }
}
