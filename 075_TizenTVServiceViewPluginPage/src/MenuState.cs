namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>The focus is in a tile's menu (the page tells the home with ViewEvent.NotifyFocusModel): the menu's place and its tile.</summary>
    public class MenuState : FocusState
    {
        public MenuState(CurrentState.FocusType type, Tile tile) : base(type)
        {
            Tile = tile;
        }

        public Tile Tile { get; }
    }
}
