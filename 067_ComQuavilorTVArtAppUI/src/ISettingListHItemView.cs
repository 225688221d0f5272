namespace Com.Quavilor.TV.ArtApp.UI
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Interface for SettingListView HorizontalListView Item actions.
    /// </summary>
    internal interface ISettingListHItemView
    {
        /// <summary>
        /// Invoked when HorizontalListView Item is required.
        /// </summary>
        /// <param name="item">Item data for item view</param>
        void OnBindItemView(SettingListHItem item);

        /// <summary>
        /// Counterpart to OnBindItemView. It takes no item, so any state kept from binding must be
        /// released here.
        /// </summary>
        void OnDestroyItemView();
    }
}
