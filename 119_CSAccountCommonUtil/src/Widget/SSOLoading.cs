/*
 * Shows and hides one shared loading indicator on its own window layer through static methods.
 * ShowLoadingView builds the layer, a dimmed root layout and the indicator on first use. It then
 * raises them, moves focus to the indicator, grabs the default keys and plays a loading
 * announcement. HideLoadingView releases the keys and disposes the indicator. The indicator's
 * explicit disposal removes and disposes the layer and drops the layout, so the next show builds
 * everything again. IsLoadingShow records which of the two ran last.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MyAccountTextResources;
using CSAccount.Common_Util.Views;

namespace CSAccount.Common_Util.Widget
{
    public class SSOLoading : Loading
    {
        /// <summary>
        /// Static state shared by every caller, so at most one indicator exists at a time.
        /// </summary>
        private static Layer loadingLayer = null;
        private static RootLayout loadingLayout = null;
        private static SSOLoading sloading = null;
        public static bool IsLoadingShow { get; set; } = false;

        public WidgetSize WidgetSize { set => UnitSize = new UnitSize(value.Width, value.Height); }

        public WidgetSize StartPoint { get; set; }

        public static void ShowLoadingView()
        {
            SSOLogger.Start();
            // When an indicator already exists it is reused, and the call only shows it again,
            // raises it and refocuses it.
            if (sloading == null)
            {
                if (loadingLayer == null)
                {
                    loadingLayer = new Layer();

                    // Calls Layer.SetTouchConsumed with true by name through SSOUtil's reflection
                    // helper.
                    SSOUtil.ReflectMethodInvoke("Tizen.NUI", "Tizen.NUI.Layer", "SetTouchConsumed", loadingLayer, new object[] { true });
                }

                loadingLayout = new RootLayout(loadingLayer, LayoutTypes.Flux)
                {
                    Name = "Loading_RootLayout",
                    BackgroundColor = OSDDefines.DimColor
                };
                SSOLogger.Info($"loadingLayout width {loadingLayout.UnitSize.Width} height {loadingLayout.UnitSize.Height}");
                int w = loadingLayout.UnitSize.Width;

                // When launched by the wizard with a layout wider than SCREEN_W, the layout is
                // clamped to SCREEN_W by SCREEN_H and shifted right by four times the excess
                // width.
                if (SSOUtil.IsLaunchByWizard() && w > OSDDefines.SCREEN_W)
                {
                    SSOLogger.Info("21 : 9 screen OOBE");
                    loadingLayout.UnitSize = new UnitSize(OSDDefines.SCREEN_W, OSDDefines.SCREEN_H);
                    loadingLayout.MaximumUnitSize = new UnitSize(OSDDefines.SCREEN_W, OSDDefines.SCREEN_H);
                    loadingLayout.Position2D = new Position2D((w - OSDDefines.SCREEN_W) * 4, 0);
                    SSOLogger.Info($"loadingLayout resize width {loadingLayout.UnitSize.Width} height {loadingLayout.UnitSize.Height}");
                }

                loadingLayout.LayoutParam.Align = Aligns.MiddleCenter;

                sloading = new SSOLoading("C_Loading_01")
                {
                    Name = "General_Loading",
                    UnitSize = new UnitSize(13, 13),
                    IndicatorSize = IndicatorSizeType.Medium
                };
                loadingLayout.Add(sloading);

                // The layer is added to the window only when the indicator is first built.
                Window.Instance.AddLayer(loadingLayer);
            }
            loadingLayout?.Show();

            sloading.Show();
            sloading.UpdateLayout();

            loadingLayout?.RaiseToTop();
            sloading.RaiseToTop();

            loadingLayout?.UpdateLayout();
            // Focus moves to the indicator and the default keys are grabbed while loading is
            // shown.
            FocusManager.Instance.SetCurrentFocusView(sloading);

            WindowUtil.GrabDefaultKey();
            IsLoadingShow = true;
            TtsWrapper.GetInstance().Play($"{MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_LOADING_DIF_KR}");
            SSOLogger.End();
        }

        public static void HideLoadingView()
        {
            SSOLogger.Start();
            // The flag is cleared and the keys are released even when no indicator exists.
            IsLoadingShow = false;
            WindowUtil.UnGrabDefaultKey();
            if (sloading == null)
            {
                SSOLogger.Err("loading is null. return function");
                return;
            }
            // Disposing the indicator runs the Dispose override below, which also removes the
            // shared layer.
            sloading.Dispose();
            sloading = null;
            SSOLogger.End();
        }

        public SSOLoading(string style = "C_Loading_01") : base(style)
        {
        }

        public void Play()
        {
        }

        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Info("");
            if (type == DisposeTypes.Explicit)
            {
                // Tears down the static layer and drops the layout shared with ShowLoadingView, so
                // the next ShowLoadingView starts from scratch.
                if (loadingLayer != null)
                {
                    Window.Instance.RemoveLayer(loadingLayer);
                    loadingLayer.Dispose();
                    loadingLayer = null;
                    loadingLayout = null;
                }
            }
            base.Dispose(type);
        }

        private static bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            SSOLogger.Start(e?.Key?.KeyPressedName);
            if (e != null && e.Key?.State == Key.StateType.Down)
            {
                if (e.Key?.KeyPressedName == "XF86Exit")
                {
                    HideLoadingView();
                    PageManager.Instance.OnAppTermateByExitKey();
                }
            }
            return true;
        }
    }
}
