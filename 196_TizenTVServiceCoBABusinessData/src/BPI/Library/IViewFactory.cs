using System.Drawing;

namespace Tizen.TV.Service.CoBA.BPI.Library
{
    /// <summary>
    /// Builds the presentation plug-in's view for an item a component hands it as UI JSON (a
    /// component's own look, e.g. the multi-view launcher tile): which UI types and items it takes,
    /// the view, its sizes unfocused and focused (null: the plug-in's default), and what to do on
    /// focus and selection.
    /// </summary>
    public interface IViewFactory<TView>
    {
        TView CreateOrUpdateView(string json, TView oldView);

        string[] GetSupportedUiTypes();

        bool CanCreateView(string json);

        Size? GetUnfocusedSize(string json);

        Size? GetFocusedSize(string json);

        void OnFocused(TView view);

        void OnUnfocused(TView view);

        void OnClicked(TView view);
    }
}
