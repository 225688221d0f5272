/*
 * Common base for toast popups; it only passes its preset name on to Component.
 */
namespace Tizen.TV.FLUX.Component
{
    /// <summary>What toasts share.</summary>
    public partial class PopupToastBase : Component
    {
        public PopupToastBase(string preset) : base(preset)
        {
        }
    }
}
