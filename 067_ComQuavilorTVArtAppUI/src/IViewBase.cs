namespace Com.Quavilor.TV.ArtApp.UI
{
    using System;

    /// <summary>
    /// Base interface of views.
    /// </summary>
    public interface IViewBase : IDisposable
    {
        /// <summary>
        /// Shows the view.
        /// </summary>
        void Show();

        /// <summary>
        /// Hides the view.
        /// </summary>
        void Hide();

        /// <summary>
        /// Updates the view with data.
        /// </summary>
        /// <param name="data">Data to update.</param>
        void Update(object data);

        /// <summary>
        /// Gets the view type.
        /// </summary>
        /// <returns>Type of the view.</returns>
        ViewTypes GetViewType();
    }
}
