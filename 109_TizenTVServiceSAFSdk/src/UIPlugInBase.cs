using Tizen.TV.FLUX;

namespace Tizen.TV.Service.SAFSdk
{
    /// <summary>
    /// Delegate link for plugin event.
    /// </summary>
    /// <param name="sender">plugin button view object.</param>
    /// <param name="data">Js launching callerID.</param>
    public delegate void UIPlugInEventHandler(object sender = null, object data = null);

    /// <summary>
    /// UIPlugIn interface.
    /// </summary>
    public interface IUIPlugInBase
    {
        /// <summary>
        /// method to Initialize plug in.
        /// </summary>
        /// <param name="parentView">parent view object</param>
        /// <param name="eventHandle">event delegate for plugin.</param>
        /// <param name="callerID">callerID for js-to-csharp launch.</param>
        void Init(FluxView parentView, string callerID, UIPlugInEventHandler eventHandle = null);

        /// <summary>
        /// method to Render plug in.
        /// </summary>
        /// <param name="viewinfo">view object, change status of plugin there.</param>
        void Render(object viewinfo = null);

        /// <summary>
        /// method to Show plug in.
        /// </summary>
        /// <param name="viewinfo">view object, change status of plugin there.</param>
        void Show(object viewinfo = null);

        /// <summary>
        /// method to Hide plug in.
        /// </summary>
        /// <param name="viewinfo">view object, change status of plugin there.</param>
        void Hide(object viewinfo = null);

        /// <summary>
        /// method to Destroy plug in.
        /// </summary>
        /// <param name="viewinfo">view object, change status of plugin there.</param>
        void Destroy(object viewinfo = null);

        /// <summary>
        /// method to Resume plug in.
        ///  sac module pass view to Resume also.
        /// </summary>
        /// <param name="viewinfo">view object, change status of plugin there.</param>
        void Resume(object viewinfo = null);

        /// <summary>
        /// method to Pause plug in.
        /// </summary>
        /// <param name="viewinfo">view object, change status of plugin there.</param>
        void Pause(object viewinfo = null);

        /// <summary>
        /// method to Active plug in.
        /// </summary>
        /// <param name="viewinfo">view object, change status of plugin there.</param>
        void Active(object viewinfo = null);

        /// <summary>
        /// method to Deactive plug in.
        /// </summary>
        /// <param name="viewinfo">view object, change status of plugin there.</param>
        void Deactive(object viewinfo = null);

        /// <summary>
        /// method to Focus plug in. Only if it's focusable.
        /// </summary>
        /// <param name="viewinfo">set focus into view object</param>
        void SetFocus(object viewinfo = null);

        /// <summary>
        /// Update data when data of app for js-to-csharp communication updated.
        /// </summary>
        /// <param name="templateData">app data</param>
        void SetData(object templateData);

        /// <summary>
        /// Get data for appID from current context for js-to-csharp communication launch.
        /// </summary>
        /// <returns>app data</returns>
        object GetData();
    }
}
