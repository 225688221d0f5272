using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>
        /// A component's own handling of each key event that reaches it and that no app KeyEvent
        /// handler took; true consumes the key. A key it leaves goes on to <see cref="OnKey"/> (Return raising
        /// Execute). By default a component handles none itself.
        /// </summary>
        protected virtual bool OnKeyEvent(object sender, View.KeyEventArgs e) => false;
    }
}
