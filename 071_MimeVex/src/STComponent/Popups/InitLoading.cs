/*
 * Full-screen loading indicator shown on its own layer. The constructor builds the layer with a
 * centered relative layout holding a large spinner. Start adds the layer to the window and makes
 * it consume touch, and Stop undoes both. The isRunning flag keeps the layer from being added
 * twice.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;

namespace MimeVex.STComponent.Popups
{
    internal class InitLoading
    {
        private Layer defaultLayer;
        private RootLayout rootLayout;
        private Loading loading;
        private bool isRunning = false;

        public InitLoading(Color bgColor = null)
        {
            Logger.Start();
            InitUI(bgColor);
        }

        private void InitUI(Color bgColor = null)
        {
            Logger.Start();

            defaultLayer = new Layer() { Name = "defaultLayerLoading" };

            rootLayout = new RootLayout(defaultLayer, LayoutTypes.RelativeLayout)
            {
                Name = "loadingRootLayout",
            };
            rootLayout.LayoutParam.type = LayoutTypes.RelativeLayout;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.BackgroundColor = bgColor;

            rootLayout.LayoutParam.Align = Aligns.Center;

            // A 30 by 30 unit spinner with a 13 unit top margin.
            loading = new Loading("C_Loading_01")
            {
                UnitSize = new UnitSize(30, 30),
                UnitMargin = new Extents(0, 0, 13, 0),
                IndicatorSize = Loading.IndicatorSizeType.Large
            };
            rootLayout.Add(loading);

            rootLayout.UpdateLayout();
        }

        public void Start()
        {
            Logger.Start();
            if (!isRunning)
            {
                // Consuming touch on the layer keeps input from reaching the views beneath while
                // loading is shown.
                defaultLayer?.SetTouchConsumed(true);
                Window.Instance.AddLayer(defaultLayer);
                isRunning = true;
            }
            else
            {
                Logger.Info("Already loading is running.");
            }
        }

        public void Stop()
        {
            Logger.Start();
            // Exceptions from removing the layer are logged and swallowed.
            try
            {
                if (isRunning == true)
                {
                    defaultLayer?.SetTouchConsumed(false);
                    Window.Instance.RemoveLayer(defaultLayer);

                }
                else
                {
                    Logger.Info("isRunning is true.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
            // The flag is reset outside the try, so a failed removal still lets a later Start add
            // the layer again.
            isRunning = false;
        }
    }
}
