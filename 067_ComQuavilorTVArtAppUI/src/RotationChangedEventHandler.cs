/*
 * Handles a rotation change. If the UI is in fullscreen it relaunches the latest content for the
 * new rotation, and if the top visible view is the matte photo filter it updates that view with
 * PanelInfo.CurrentRotation.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // Local
    using STATUS = AppUIStatus;

    internal class RotationChangedEventHandler : DataEventHandlerBase
    {
        public RotationChangedEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            if (DataAPI.GetUIStatus() == STATUS.FULLSCREEN)
            {
                ContentControl.Instance.LaunchLatestContentForRotation();
            }

            var view = ViewControl.Instance.GetTopVisibleViewBase();
            if (view != null && view.GetViewType() == ViewTypes.MattePhotoFilter)
            {
                view.Update(PanelInfo.CurrentRotation);
            }
        }
    }
}
