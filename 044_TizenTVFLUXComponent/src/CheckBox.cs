/*
 * Turns Return into a Checked toggle plus RaiseExecute; other keys go to the base.
 */
namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX check box: Return toggles Checked (the Checked states apply).</summary>
    public partial class CheckBox : Component
    {
        public CheckBox(string preset, bool focusable = true) : base(preset)
        {
            Focusable = focusable;
        }

        public override bool OnKey(Tizen.NUI.Key key)
        {
            if (key.KeyPressedName == "Return" && Focusable && !Disabled)
            {
                // Toggles on the down event only, yet returns true for the up event too, so
                // neither half of Return reaches the base.
                if (key.State == Tizen.NUI.Key.StateType.Down)
                {
                    Checked = !Checked;
                    RaiseExecute();
                }
                return true;
            }
            return base.OnKey(key);
        }
    }
}
