namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Interface for views that update their UI on accessibility changes.
    /// </summary>
    internal interface IAccessibilityUpdatable
    {
        /// <summary>
        /// Updates the UI for the accessibility state.
        /// </summary>
        /// <param name="isRTL">Whether layout is right to left.</param>
        /// <param name="isHighContrast">Whether high contrast is on.</param>
        /// <param name="isEnlarge">Whether enlarge is on.</param>
        void UpdateAccessibilityUI(bool isRTL, bool isHighContrast, bool isEnlarge);
    }
}
