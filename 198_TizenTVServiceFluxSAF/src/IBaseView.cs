namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Lifecycle contract driven by RouterController: RenderView only on a new instance, then
    /// ShowView; PauseView/ResumeView around popups and sub views; HideView and DestroyView when
    /// the view is dropped.
    /// </summary>
    public interface IBaseView
    {
        /// <summary>
        /// Called when view is initializing
        /// </summary>
        /// <param name="viewInfo">ViewInfo Instance including target router view info, current router view info.</param>
        void RenderView(ViewInfo viewInfo = null);

        /// <summary>
        /// Called when view is starting to show
        /// </summary>
        /// <param name="viewInfo">ViewInfo Instance including target router view info, current router view info.</param>
        void ShowView(ViewInfo viewInfo = null);

        /// <summary>
        /// Called when view is starting to hide
        /// </summary>
        /// <param name="viewInfo">ViewInfo Instance including target router view info, current router view info.</param>
        void HideView(ViewInfo viewInfo = null);

        /// <summary>
        /// Called when view is destroyed
        /// </summary>
        /// <param name="viewInfo">ViewInfo Instance including target router view info, current router view info.</param>
        void DestroyView(ViewInfo viewInfo = null);

        /// <summary>
        /// Called when view is resumed
        /// </summary>
        /// <param name="viewInfo">ViewInfo Instance including target router view info, current router view info.</param>
        void ResumeView(ViewInfo viewInfo = null);

        /// <summary>
        /// Called when view is paused
        /// </summary>
        /// <param name="viewInfo">ViewInfo Instance including target router view info, current router view info.</param>
        void PauseView(ViewInfo viewInfo = null);
    }
}
