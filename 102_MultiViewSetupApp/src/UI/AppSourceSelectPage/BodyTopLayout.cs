/*
 * The prompt starts hidden. It appears when a step finishes forward and hides again when a step
 * finishes backward or the page context changes. Handlers are attached in the constructor and
 * detached in Dispose before the text box is released.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using MultiViewSetupApp.Utils;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    /// <summary>
    /// BodyTopLayout class.
    /// </summary>
    internal class BodyTopLayout : Layout
    {
        private TextBox textBox;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BodyTopLayout() : base(LayoutTypes.AbsoluteLayout)
        {
            Name = "BodyTopLayout";

            Initialize();

            // Lays out once with the text box already added and hidden.
            UpdateLayout();

            // Subscribed after Initialize, so textBox exists before any handler can run.
            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange += OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished += OnStepFinished;
        }

        protected override void Dispose(DisposeTypes type)
        {
            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange -= OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished -= OnStepFinished;

            // Done after the handlers are detached, so no event reaches the released text box.
            EraseUtil.DisposeAndErase(ref textBox);

            base.Dispose(type);
        }

        /// <summary>
        /// Any selection change after the final step removes the prompt; hiding is skipped when it
        /// is already hidden.
        /// </summary>
        private void OnContextChanged(MVScreenPosition screen, ItemListType listType)
        {
            if(textBox.Visibility)
            {
                HideTextBox();
            }
        }

        private void OnStepFinished(bool goNext)
        {
            if (goNext)
            {
                ShowTextBox();
            }
            else
            {
                HideTextBox();
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize()
        {
            FSLogger.Error($"Initialize()");

            // The height is fixed at 6 units, one more than the text box's 5.
            UnitSize = new UnitSize(219, 6);
            MaximumUnitSize = new UnitSize(219, 6);
            MinimumUnitSize = new UnitSize(119, 6);

            LayoutParam.Align = Aligns.TopCenter;

            textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "BodyTopTextBox",
                Text = Resources.TV_SID_MVIEW_CBJUL_SAVE_THIS_COMPOSITION,
                UnitSize = new UnitSize(208, 5),
                MaximumUnitSize = new UnitSize(208, 5),
                MinimumUnitSize = new UnitSize(119, 5),
                PointSize = Constant.T24,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 2,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center
            };

            Add(textBox);

            // Hidden until OnStepFinished(true) shows it.
            textBox.Hide();
        }

        private void ShowTextBox()
        {
            // A relayout follows each change in visibility so the parent picks up the new state.
            textBox.Show();
            this.UpdateLayout();
        }

        private void HideTextBox()
        {
            textBox.Hide();
            this.UpdateLayout();
        }
    }
}
