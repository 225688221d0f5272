/*
 * Builds the app's main body area: one absolute layout that holds a no-camera background image and
 * two full-size containers, one for the camera preview view and one for the no-camera view. Both
 * child views are created hidden, and ShowLayout reveals exactly one of them while recording which
 * is current in mCureentLayout. Focus handling and the TTS text both depend on that recorded
 * choice. Window resizes re-run RefreshLayout so sizes and background follow the TV orientation,
 * and DestoryView undoes the resize subscription and releases every child.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen;

namespace com.quavilor.tv.CameraLauncher
 {
    internal class BodyLayout : Component
    {
        public enum LayoutContent
         {
            CAMERA_PREVIEW,
            NO_CAMERA
        }
        public Layout layout { get; }

        /// <summary>
        /// Tracks which child view ShowLayout last revealed; it starts as CAMERA_PREVIEW, so
        /// OwnFocus and GetTtsString treat the preview as current before ShowLayout has been
        /// called.
        /// </summary>
        private LayoutContent mCureentLayout = LayoutContent.CAMERA_PREVIEW;

        public CameraPreviewLayout cameraPreviewLayout = null;
        public NoCameraLayout noCameraLayout = null;

        private ImageBox noCamerabg;
        private Layout cameraContainer;
        private Layout nocameraContainer;

        public BodyLayout()
        {
            // The root uses absolute positioning, so the background image and both containers
            // share the same area instead of being stacked side by side.
            layout = new Layout (LayoutTypes.ABSOLUTE)
            {Name="1-1"};
            noCamerabg=new ImageBox{Name="noCamerabg",};
            layout.Add (noCamerabg);
             cameraContainer=new Layout{
              LayoutParam ={
                ExpandWidthToUIArea=true,
                WidthResizePolicy=ResizePolicyTypes.ResizeToFillParent,
                HeightResizePolicy=ResizePolicyTypes.ResizeToFillParent,
                Align=Aligns.Center
              }
            };
            nocameraContainer=new Layout{
              LayoutParam ={
                ExpandWidthToUIArea=true,
                WidthResizePolicy=ResizePolicyTypes.ResizeToFillParent,
                HeightResizePolicy=ResizePolicyTypes.ResizeToFillParent,
                Align=Aligns.Center
              }
            };
            layout.Add(cameraContainer);
            layout.Add(nocameraContainer);
            // This runs before the two child views exist; RefreshLayout only touches the root, the
            // containers and the background, so that order is fine.
            RefreshLayout();
            layout.LayoutParam.ExpandWidthToUIArea = true;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToFillParent;
            layout.LayoutParam.Align = Aligns.Center;
            cameraPreviewLayout = new CameraPreviewLayout ();
            noCameraLayout = new NoCameraLayout ();
            
            // Both views start hidden so nothing shows until ShowLayout picks one.
            cameraPreviewLayout.layoutH_1_1.Hide();
            noCameraLayout.layoutH_1_1.Hide();
            cameraContainer.Add(cameraPreviewLayout.layoutH_1_1);
            nocameraContainer.Add(noCameraLayout.layoutH_1_1);

            // Subscribes to window resizes so orientation changes re-size everything; DestoryView
            // removes this handler.
            Tizen.NUI.Window.Instance.Resized += WindowChanged;
        }
        public void OwnFocus()
        {
            // In preview mode, focus is handed off through an event to the main page instead of
            // going into this component.
            if(mCureentLayout == LayoutContent.CAMERA_PREVIEW)
            {
                 EventMediator.Trigger<object>("SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE", null);
            } else {
                 noCameraLayout.FocusOnFirstButton();
            }
        }

        void WindowChanged (object o, Tizen.NUI.Window.ResizedEventArgs e)
        {
            Log.Info ("CameraLauncher", "WindowChanged, RefreshLayout");
            RefreshLayout ();
        }

        /// <summary>
        /// Sizes all three layouts to the same unit grid for the current orientation: 240 wide by
        /// 77 high when horizontal, 135 by 125 otherwise.
        /// </summary>
        private void RefreshLayout()
        {
            if (Utils.orientation == Utils.TvOrientation.Horizontal) {
                layout.UnitSizeHeight =77;
                layout.UnitSizeWidth = 240;
                cameraContainer.UnitSizeHeight =77;
                cameraContainer.UnitSizeWidth =240;
                nocameraContainer.UnitSizeHeight =77;
                nocameraContainer.UnitSizeWidth =240;

            } else {
                layout.UnitSizeHeight =125;
                layout.UnitSizeWidth = 135;
                cameraContainer.UnitSizeHeight =125;
                cameraContainer.UnitSizeWidth =135;
                nocameraContainer.UnitSizeHeight =125;
                nocameraContainer.UnitSizeWidth =135;
            }
            // The background comes from the first camera's support and connection state, not from
            // mCureentLayout, so a resize can change the background without changing which view is
            // shown.
            UpdateBackground(!CameraDatas.GetInstance().CheckFirstCameraSupportAndConnect());
            layout.UpdateLayout ();
        }

        /// <summary>
        /// Only logs a Return key-down; returning false leaves the key event unconsumed, so it
        /// keeps propagating.
        /// </summary>
        private bool ExperienceButtonKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    Log.Info("CameraLauncher", "ExperienceButtonKeyEvent");
                }
            }
            return false;
        }

        public void ShowLayout(LayoutContent content)
        {
            // Each branch hides the other view first, sets the background, then registers
            // listeners before showing its own view.
            if (content == LayoutContent.CAMERA_PREVIEW)
            {
                mCureentLayout = LayoutContent.CAMERA_PREVIEW;
                noCameraLayout.layoutH_1_1.Hide();
                UpdateBackground(false);
                // The preview is re-laid out for the current orientation every time it is shown.
                cameraPreviewLayout.UpdatePreviewLayout(Utils.orientation);
                cameraPreviewLayout.AddListener();
                cameraPreviewLayout.layoutH_1_1.Show();
            }
            else
            {
                mCureentLayout = LayoutContent.NO_CAMERA;
                cameraPreviewLayout.layoutH_1_1.Hide();
                UpdateBackground(true);
                noCameraLayout.AddListener();
                noCameraLayout.layoutH_1_1.Show();
            }
        }

        /// <summary>
        /// The preview has no spoken text of its own, so it yields an empty string; the no-camera
        /// view supplies its own.
        /// </summary>
        public string GetTtsString()
        {
            if(mCureentLayout == LayoutContent.CAMERA_PREVIEW)
            {
                 return "";
            } else {
                return noCameraLayout.GetTtsString();
            }
        }

        public void UpdateBackground(bool nocamera)
        {
            // Guards calls that arrive before the root layout exists.
            if (null == layout)
            {
                return;
            }
            if(nocamera)
            {
                // The image matches the aspect ratio (16:9 or 9:16) for the orientation, and it is
                // mirrored for right-to-left UI direction.
                if (Utils.orientation == Utils.TvOrientation.Horizontal) {
                    ImageBuffer image = new ImageBuffer (Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath (LocalPath.ThemeResourcePath,"cam_bg_nocamera_16_9.png"));
                    if (Tizen.TV.FLUX.SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.Layout_RTL) {
                        image.Flip (FlipType.Horizontal);
                    }
                    noCamerabg.ImageBuffer = image;
                } else {
                    ImageBuffer image = new ImageBuffer (Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath (LocalPath.ThemeResourcePath,"cam_bg_nocamera_9_16.png"));
                    if (Tizen.TV.FLUX.SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.Layout_RTL) {
                        image.Flip (FlipType.Horizontal);
                    }
                    noCamerabg.ImageBuffer = image;
                }
            }else
            {
                // Clearing the image removes the background when a camera is present.
                noCamerabg.ImageBuffer =null;
            }
        }

        public void DestoryView()
        {
            Log.Info("CameraLauncher", "DestoryView...");
            // Unsubscribing first stops a late resize from refreshing views that are being torn
            // down.
            Tizen.NUI.Window.Instance.Resized -= WindowChanged;
            // Each child view tears itself down before its reference is handed to
            // Utils.DestroyView; the null-conditional calls skip views that are already null.
            cameraPreviewLayout?.DestoryView();
            noCameraLayout?.DestoryView();
            Utils.DestroyView (ref cameraPreviewLayout);
            Utils.DestroyView (ref noCameraLayout);
            Utils.DestroyView (ref cameraContainer);
            Utils.DestroyView (ref nocameraContainer);
            Utils.DestroyView (ref noCamerabg);
        }
    }
}
