/*
 * Places a transparent, non-focusable image box the size of the maximum UI area, so a tap anywhere
 * on it is caught. On tap, Control mode turns control mode off by switching to viewing. Otherwise,
 * if the current mode is Edit, it requests Viewing mode. Either way, focus then moves back from
 * the add-view button. UpdateLayoutMode supplies the layout style the tap handler checks, so it
 * has to be called before the first tap.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.Layout;
using MSView.Controls.StateChange;
using MSView.Models.MVLayout;

using MVModel = MSView.Models.Multiview;


namespace MSView.Views.MVLayout
{
    internal class MVMouseControlLayoutView : Layout
    {
        private ImageBox mouseControlImageBox;
        private MVLayoutStyleJson currentLayoutModel;
        public MVMouseControlLayoutView() : base(LayoutTypes.RelativeLayout)
		{
            Name = "MVMouseControlLayoutView";

            LayoutParam.ExpandWidthToUIArea = true;
            LayoutParam.EnableRTL = false;

            CreateMousteControlImageBox();
		}

        private void CreateMousteControlImageBox()
        {
            mouseControlImageBox = new ImageBox
            {
                Name = "mouseControlImageBox",
                UnitSize = new UnitSize(ResolutionConfig.MaximumUnitWidth, ResolutionConfig.MaximumUnitHeight),
                Focusable = false,
                BackgroundColor = Tizen.NUI.Color.Transparent,
                Opacity = 1f,
            };

            // Pointing is disabled and only touch and tap input is enabled on this box.
            mouseControlImageBox.PointingBehavior = PointingBehaviorMode.NONE;
            mouseControlImageBox.InputEnabler["Touch"] = true;
            mouseControlImageBox.InputEnabler["Tap"] = true;
            mouseControlImageBox.Execute += OnClick;
            this.Add(mouseControlImageBox);
        }

        /// <summary>
        /// Reads currentLayoutModel, which is only set by UpdateLayoutMode.
        /// </summary>
        private void OnClick(object sender, Component.ExecuteEventArgs e)
        {
            FSLogger.Error("OnClick");

            if (currentLayoutModel.LayoutMode == LayoutMode.Control)
            {
                Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
            }
            else
            {
                if (Singleton<ModeControl>.GetInstance().GetCurrentMode() == MVModel.MVMode.Edit)
                {
                    Singleton<ModeControl>.GetInstance().RequestChangeMode(MVModel.MVMode.Viewing);
                }
            }

            // Runs after any mode change, whatever branch was taken.
            Singleton<FocusControl>.GetInstance().FocusBackFromAddViewButton();
        }

        internal void UpdateLayoutMode(MVLayoutStyleJson newLayout)
        {
            currentLayoutModel = newLayout;
        }
    }
}
