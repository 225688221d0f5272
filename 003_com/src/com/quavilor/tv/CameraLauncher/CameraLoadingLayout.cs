/*
 * Shows a large loading indicator with a "preparing camera" caption while the camera starts. It
 * listens for the CREATE_CAMERA_SUCCESS event, hides the indicator when it fires and raises
 * SHOW_CAMERA_SUCCESS_TOAST. GetLayout hands the container to whoever places it on screen.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using CameraLauncherTextResource.res;
using Tizen;

namespace com.quavilor.tv.CameraLauncher
{
    internal class CameraLoadingLayout : Component
    {
        private Loading loading;
        public Layout layout { get; set; }

        public CameraLoadingLayout ()
		{
            // The handler is registered before the indicator is built, so the event could arrive
            // while loading is still null; OnCreateCameraSuccess checks for that.
            EventMediator.On ("CREATE_CAMERA_SUCCESS", (obj)=>OnCreateCameraSuccess(obj));
            CeateLoading ();

		}
		
		public void CeateLoading()
        {
            // A fixed 75 by 18 unit container matches the indicator's own unit size.
            layout = new Layout(LayoutTypes.HORIZONTAL)
            { Name = "1-1-1-loading",
            UnitSizeHeight=18,
            UnitSizeWidth=75
            };
            layout.LayoutParam.Align = Aligns.Center;
             loading=new Loading("C_Loading_01"){
                   UnitSize=new UnitSize(75,18),
                IndicatorSize=IndicatorSizeType.Large,
                Name="Loading",
                Text1=Resources.TV_SID_USBCAME_CASEP_PREPARING_CAMERA_SCREEN
                              };
            layout.Add(loading);
        }

		private void OnCreateCameraSuccess(object obj)
		{
            Log.Info("CameraLauncher", "OnCreateCameraSuccess");
		    if(null != loading)
            {
                loading.Hide();
            }
            // The toast event is raised even when there was no indicator to hide.
            EventMediator.Trigger<object>("SHOW_CAMERA_SUCCESS_TOAST", null);
		}

        public Layout GetLayout()
        {
            return  layout;
        }
	}
}
