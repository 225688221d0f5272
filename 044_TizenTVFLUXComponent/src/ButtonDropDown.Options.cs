namespace Tizen.TV.FLUX.Component
{
    public partial class ButtonDropDown
    {
        /// <summary>Lays the button (and its label) out again.</summary>
        public void Update() => UpdateLayout();
    }
}
