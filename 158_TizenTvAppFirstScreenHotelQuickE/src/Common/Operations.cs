namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    /// <summary>What is being done to the setting tiles.</summary>
    internal enum Operations
    {
        None,
        Add,
        Replace,
        Remove,
    }
}
