using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>
        /// Each key event that reaches the component (its KeyEvent handler); true consumes it. By
        /// default the key goes to <see cref="OnKey"/>; a component that overrides this handles the
        /// whole event itself.
        /// </summary>
        protected virtual bool OnKeyEvent(object sender, View.KeyEventArgs e) => OnKey(e.Key);
    }
}
