namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>Where the home's focus is (CurrentState.FocusedState): the kind of view that holds it.</summary>
    public class FocusState
    {
        public FocusState(CurrentState.FocusType type)
        {
            Type = type;
        }

        public CurrentState.FocusType Type { get; set; }

        public override string ToString()
        {
            return Type.ToString();
        }
    }
}
