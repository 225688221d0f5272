using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent
{
    /// <summary>
    /// There is a base loading screen that supports a loading icon and
    /// message.
    /// </summary>
    internal class STLoadingView : Tizen.TV.FLUX.Component.Component
    {
        /// <summary>
        /// The root layout that contains All loading screen's components.
        /// </summary>
        private Layout rootLayout;

        /// <summary>
        /// The loading icon component.
        /// </summary>
        private Loading loadingIcon;

        /// <summary>
        /// It displays the message that when loading.
        /// </summary>
        private TextBox messageArea;

        /// <summary>
        /// The message for display in messageArea.
        /// </summary>
        private string loadingMessage;

        /// <summary>
        /// Construct of loading view component. It have a message as input.
        /// It will display under the loading icon.
        /// </summary>
        /// <param name="message">Loading message.</param>
        public STLoadingView(string message)
        {
            // The message is only read when the text box is built in Init. Changing this field
            // afterwards has no effect.
            this.loadingMessage = message;
            this.Init();
            this.Add(this.rootLayout);
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        /// <summary>
        /// Init function that initiate all of controls that we want to display.
        /// </summary>
        private void Init()
        {
            // Half-transparent black lets the screen behind stay visible but dimmed.
            this.rootLayout = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "Loading Root Layout",
                BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.50f),
            };

            // Matching the parent in both directions makes the dim layer cover the full area.
            this.rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            this.rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.rootLayout.CellHorizontalAlignment = HorizontalAlignmentType.Center;
            this.rootLayout.CellVerticalAlignment = VerticalAlignmentType.Center;

            this.loadingIcon = new Loading("C_Loading_01")
            {
                Name = "Init Loading Icon",
                UnitSize = new UnitSize(30, 30),
            };

            this.messageArea = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Loading message",
                UnitSize = new UnitSize(25, 6),
                Text = this.loadingMessage,
                TextWeight = "QuavilorOneUI_500",
                OverflowOption = 3,
                PointSize = Tizen.TV.FLUX.Component.Constant.T28,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                WidthResizePolicy = ResizePolicyType.FillToParent,
            };

            // The icon is added before the message, so in the vertical layout the message sits
            // under the icon.
            this.rootLayout.Add(this.loadingIcon);
            this.rootLayout.Add(this.messageArea);

            // Forces layout once both children are added, so sizes and centring take effect.
            this.rootLayout.UpdateLayout();
        }
    }
}
