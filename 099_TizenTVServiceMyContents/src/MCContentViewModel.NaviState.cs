namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewModel
    {
        /// <summary>What the content service does with the app while a send runs (SetNavigation).</summary>
        public static class NaviState
        {
            public const int None = 0;
            public const int KillProcess = 1;
        }
    }

    /// <summary>The navigation a view sets when a send is over: back to selecting (none).</summary>
    public static class VIEW_IDS
    {
        public const int SELECT = MCContentViewModel.NaviState.None;
    }
}
