using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // Local
    using STATUS = AppUIStatus;

    internal class ShowLoadingEventHandler : DataEventHandlerBase
    {
        public ShowLoadingEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            // No loading view is shown while fullscreen content is displayed.
            if (DataAPI.GetUIStatus() == STATUS.FULLSCREEN)
            {
                ArtLog.E("Fullscreen mode");
                return;
            }

            LoadingInfo loadingInfo = new LoadingInfo
            {
                LoadingType = LoadingTypes.Loading,
                Timeout = (int)args.GetMessage()?.GetItem("timeOut"),
                BlockKey = true,
            };

            LoadingViewInfo loadingViewInfo = new LoadingViewInfo(ViewTypes.Loading, null, null, loadingInfo);
            // While the window is not resumed the view is not created now; it is kept only when a
            // returnable view exists, otherwise the request is dropped.
            if (!WindowControl.Instance.IsResumed)
            {
                ArtLog.E("Not resume state.");
                if (ViewControl.Instance.IsReturnableViewExist())
                {
                    ArtLog.E("Set resume loading view info");
                    ViewControl.Instance.ResumeLoadingViewInfo = loadingViewInfo;
                }

                return;
            }
            ViewControl.Instance.CreateView(loadingViewInfo);
        }
    }
}
