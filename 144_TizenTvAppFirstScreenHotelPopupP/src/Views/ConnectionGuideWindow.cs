/*
 * Builds a connection-guide popup with a centred header row that reads device type, a slash, then
 * feature name, above a framed image showing how to use the feature. The constructor stores the
 * three caller strings and passes the title, a Cancel button and a single close label to
 * PopupWindow. The CreateContentArea override builds the header and image, then calls
 * CreateDescriptionArea, a hook that only logs here. Dispose releases the created views before
 * handing off to the base class.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Resource;
using Tizen.Tv.App.FirstScreen.HotelPopupApp.Text;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Views
{
    internal class ConnectionGuideWindow : PopupWindow
    {
        private FlexContainer fcTextPanel;
        private ReversableView<TextLabel> txbDeviceType;
        private ReversableView<TextLabel> txbFeatureName;
        private ImageView imbBackground;
        private ImageView imgFeatureUsage;
        private readonly string strDeviceType;
        private readonly string strFeatureName;
        private readonly string strFeatureUsagePath;

        /// <summary>
        /// The three strings are copied into readonly fields that are read only later, when
        /// CreateHeaderArea builds the labels and the usage image.
        /// </summary>
        public ConnectionGuideWindow(string deviceType, string featureName, string featureUsagePath) : base("P_PopupLargeBottom_01",
             Resources.COM_CONNECTION_GUIDE, MessageBoxButton.Cancel, new List<string>() { Resources.SID_CLOSE })
        {
            strDeviceType = deviceType;
            strFeatureName = featureName;
            strFeatureUsagePath = featureUsagePath;

            Focusable = true;
        }

        protected override void CreateContentArea()
        {
            Logger.Debug("ConnectionGuideWindow.CreateContentArea()");
            // The base content area is created first, because the header and images are added to
            // ContentView.
            base.CreateContentArea();
            CreateHeaderArea();
            CreateDescriptionArea();
        }

        /// <summary>
        /// This is an empty extension point; a subclass can override it to add description content
        /// after the header.
        /// </summary>
        protected virtual void CreateDescriptionArea()
        {
            Logger.Debug("ConnectionGuideWindow.CreateDescriptionArea()");
        }

        private void CreateHeaderArea()
        {
            Logger.Debug("ConnectionGuideWindow.CreateHeaderArea()");

            // The row spans the parent's width and centres its children, so the two natural-width
            // labels sit together in the middle. It is 37 units tall, starts at y 67 and ends at
            // 104, which leaves 23 units above the background image at y 127.
            fcTextPanel = new FlexContainer()
            {
                ParentOrigin = Position.ParentOriginTopLeft,
                PivotPoint = Position.PivotPointTopLeft,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                SizeHeight = 37.0f,
                PositionY = 67.0f,
                FlexDirection = FlexContainer.FlexDirectionType.Row,
                JustifyContent = FlexContainer.Justification.JustifyCenter
            };
            ContentView.Add(fcTextPanel);

            // The trailing " / " is what separates the device type from the feature name in the
            // shared row.
            txbDeviceType = new ReversableView<TextLabel>(new TextLabel()
            {
                ParentOrigin = Position.ParentOriginTopLeft,
                SizeHeight = 37.0f,
                Text = strDeviceType + " / ",
                WidthResizePolicy = ResizePolicyType.UseNaturalSize,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            })
            {
                EnableAutoReverse = true,
                PositionUsesPivotPoint = true,
                PivotPoint = Position.ParentOriginTopLeft,
            };
            // Each label is styled and added to the row only when the wrapper exposes a non-null
            // view, so a missing label is skipped without an exception.
            if (txbDeviceType.Value != null)
            {
                txbDeviceType.Value.BindStyle("R_400_FFFFFF_0.9_26", true);
                fcTextPanel.Add(txbDeviceType.Value);
            }

            txbFeatureName = new ReversableView<TextLabel>(new TextLabel()
            {
                ParentOrigin = Position.ParentOriginTopLeft,
                SizeHeight = 37.0f,
                Text = strFeatureName,
                WidthResizePolicy = ResizePolicyType.UseNaturalSize,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            })
            {
                EnableAutoReverse = true,
                PositionUsesPivotPoint = true,
                PivotPoint = Position.ParentOriginTopLeft,
            };

            if (txbFeatureName.Value != null)
            {
                txbFeatureName.Value.BindStyle("R_600_FFFFFF_1.0_26", true);
                fcTextPanel.Add(txbFeatureName.Value);
            }

            imbBackground = new ImageView()
            {
                ParentOrigin = Position.ParentOriginTopLeft,
                Size2D = new Size2D(1286, 433),
                Position2D = new Position2D(56, 127),
                BackgroundImage = GUIResourceManager.GetImagePath(GUIResourceManager.Images.RISBackground)
            };
            ContentView.Add(imbBackground);

            // No position is set, and it has the same 1286 by 433 size, so it covers its parent
            // exactly.
            imgFeatureUsage = new ImageView()
            {
                ParentOrigin = Position.ParentOriginTopLeft,
                Size2D = new Size2D(1286, 433),
                BackgroundImage = strFeatureUsagePath
            };

            // The usage image is made a child of the background rather than ContentView, so it is
            // placed relative to the background.
            imbBackground.Add(imgFeatureUsage);
        }
        protected override void Dispose(DisposeTypes type)
        {
            Logger.Debug($"DisposeTypes: {type}");

            // Labels are released before the row that holds them, and the usage image before its
            // background, so children always go before their containers.
            HotelPopupUtil.DisposeAndErase(ref txbDeviceType);
            HotelPopupUtil.DisposeAndErase(ref txbFeatureName);
            HotelPopupUtil.DisposeAndErase(ref fcTextPanel);
            HotelPopupUtil.DisposeAndErase(ref imgFeatureUsage);
            HotelPopupUtil.DisposeAndErase(ref imbBackground);

            base.Dispose(type);
        }

    }
}
