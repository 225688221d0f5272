/*
 * A NUI tile view with an image that fills it and a centred text label drawn above the image. The
 * view starts dimmed at 0.5 opacity; OnFocused and OnUnfocused switch both children between 1.0
 * and 0.5 opacity. Update fills the image and text from the focused_icon and title keys of a JSON
 * object.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.CompMultiScreen.UI {
    public class MultiScreenView : View {
        private readonly ImageView imageView;
        private readonly TextLabel textView;

        public MultiScreenView() {
            FSLogger.Info("[MVP] Construct MultiScreenView");

            imageView = new ImageView();
            imageView.WidthResizePolicy = ResizePolicyType.FillToParent;
            imageView.HeightResizePolicy = ResizePolicyType.FillToParent;
            this.Add(imageView);

            textView = new TextLabel();
            textView.WidthResizePolicy = ResizePolicyType.FillToParent;
            // The label takes the full width but only its natural height; with the centre pivot
            // and parent origin, it sits in the vertical middle.
            textView.HeightResizePolicy = ResizePolicyType.UseNaturalSize;
            textView.PivotPoint = Position.PivotPointCenter;
            textView.ParentOrigin = Position.ParentOriginCenter;
            textView.PositionUsesPivotPoint = true;
            textView.PointSize = 24f;
            textView.HorizontalAlignment = HorizontalAlignment.Center;
            this.Add(textView);
            // Raising the label keeps the text drawn over the image.
            textView.RaiseToTop();

            // Each new view starts in the unfocused state, at half opacity.
            OnUnfocused();
        }

        public void OnFocused() {
            FSLogger.Info("[MVP] OnFocused MultiScreenView");
            imageView.Opacity = 1.0f;
            textView.Opacity = 1.0f;
        }

        public void OnUnfocused() {
            FSLogger.Info("[MVP] OnUnfocused MultiScreenView");
            imageView.Opacity = 0.5f;
            textView.Opacity = 0.5f;
        }

        /// <summary>
        /// Returns this so creation and filling can be chained; a missing key gives a null image
        /// path or title.
        /// </summary>
        public MultiScreenView Update(JObject uidata) {
            FSLogger.Info("[MVP] Update MultiScreenView");
            imageView.SetImage(uidata.Value<string>("focused_icon"));
            textView.Text = uidata.Value<string>("title");
            return this;
        }
    }
}
