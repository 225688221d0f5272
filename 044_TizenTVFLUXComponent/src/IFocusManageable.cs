using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A component that decides where the focus goes from a view inside it (a list, a popup):
    /// the view to focus, the origin itself to keep the focus where it is, or null to let the
    /// focus leave it.
    /// </summary>
    public interface IFocusManageable
    {
        View GetNextFocusableFluxView(View originView, View.FocusDirection direction);
    }
}
