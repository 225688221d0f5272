using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// A focus place held for a while (a popup, a menu): it remembers the kind of view the focus
    /// goes back to when it ends (ReturnToState).
    /// </summary>
    public class TemporaryState : FocusState
    {
        public TemporaryState(CurrentState.FocusType type, CurrentState.FocusType returnToState) : base(type)
        {
            ReturnToState = returnToState;
        }

        public CurrentState.FocusType ReturnToState { get; }
    }

    /// <summary>
    /// The focus is in a popup (FocusType.Popup) shown with its dim; when it closes the focus goes
    /// back to returnToState, or to the default focus of the page when returnToDefaultFocus.
    /// </summary>
    public class PopupState : TemporaryState
    {
        public PopupState(CurrentState.FocusType returnToState, DimType dimType, bool returnToDefaultFocus = false)
            : base(CurrentState.FocusType.Popup, returnToState)
        {
            DimType = dimType;
            ReturnToDefaultFocus = returnToDefaultFocus;
        }

        public DimType DimType { get; }

        public bool ReturnToDefaultFocus { get; }
    }
}
