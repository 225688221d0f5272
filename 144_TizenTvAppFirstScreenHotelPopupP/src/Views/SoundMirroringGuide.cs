/*
 * Sound mirroring connection guide screen built on ConnectionGuideWindow. The constructor hands
 * the base the smartphone device text, the feature name and the sound foreground image path from
 * GUIResourceManager. The CreateDescriptionArea override then adds three left-aligned labels: the
 * TV's device name read from Vconf and two numbered connection steps. Dispose releases those three
 * labels through HotelPopupUtil before the base dispose runs.
 */
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Resource;
using Tizen.TV.System;
using TextResourceHPA = Tizen.Tv.App.FirstScreen.HotelPopupApp.Text.Resources;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Views
{
    /// <summary>
    /// Represents the form for notifying that the Sound Mirroring.
    /// <see cref="Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Views.ConnectionGuideWindow"/>
    /// </summary>
    internal class SoundMirroringGuide : ConnectionGuideWindow
    {
        /// <summary>
        /// The key for the TV Start Name to set in the VConfMenu
        /// </summary>
        private static readonly string strTVNameVconfKey = "db/menu/network/devicename/tv_name";

        /// <summary>
        /// Represents the label for  the device name
        /// </summary>
        private ReversableView<TextLabel> txbDeviceName;

        /// <summary>
        /// Represents the label for displaying the step to connect for the Sound MirroringGuide
        /// </summary>
        private ReversableView<TextLabel> txbDescriptionOne;

        /// <summary>
        /// Represents the label for displaying the step to connect for the Sound MirroringGuide
        /// </summary>
        private ReversableView<TextLabel> txbDescriptionTwo;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundMirroringGuide" /> class.
        /// </summary>
        public SoundMirroringGuide()
          : base(
                deviceType: TextResourceHPA.TV_SID_CONNECTION_SMPARTPHONE,
                featureName: TextResourceHPA.TV_SID_SOUND_MIRRORING,
                featureUsagePath: GUIResourceManager.GetImagePath(eResourceType: GUIResourceManager.Images.SoundForeground))
        {
            Focusable = true;
        }

        /// <summary>
        /// Creates the description area.
        /// </summary>
        protected override void CreateDescriptionArea()
        {
            Logger.Debug("SoundMirroringGuide.CreateDescriptionArea()");
            // The base area is built first; the labels below are then added to ContentView and
            // size themselves from its current width.
            base.CreateDescriptionArea();

            // Width is the content width minus 205, so a 1200-pixel ContentView gives 995-pixel
            // labels. The three labels start at x 56 and stack at y 582, 618 and 658. The text
            // fills the device-name resource's placeholder with the string stored under
            // strTVNameVconfKey.
            txbDeviceName = new ReversableView<TextLabel>(view: new TextLabel()
            {
                ParentOrigin = NUI.Position.ParentOriginTopLeft,
                Size2D = new NUI.Size2D(width: (int)ContentView.SizeWidth - 205, height: 50),
                Position2D = new NUI.Position2D(x: 56, y: 582),
                Text = string.Format(format: TextResourceHPA.TV_SID_MIX_REMOTE_WORKSAPCE_TV_NAME, arg0: Vconf.GetString(key: strTVNameVconfKey)),
                HorizontalAlignment = NUI.HorizontalAlignment.Begin,
                VerticalAlignment = NUI.VerticalAlignment.Center
            });
            txbDeviceName.EnableAutoReverse = true;
            txbDeviceName.PositionUsesPivotPoint = true;
            // With PositionUsesPivotPoint on and a top-left pivot, Position2D places the label's
            // top-left corner at that offset from the parent's top-left origin.
            txbDeviceName.PivotPoint = NUI.Position.ParentOriginTopLeft;

            // The label is only styled and added when the wrapper exposes a view.
            if (txbDeviceName.Value != null)
            {
                // Parsed directly as weight 400, color 89E413 at alpha 1.0 and 24-pixel text;
                // high-contrast mode replaces the color with white.
                txbDeviceName.Value.BindStyle(strStyle: "R_400_89E413_1.0_24");
                ContentView.Add(child: txbDeviceName.Value);
            }

            txbDescriptionOne = new ReversableView<TextLabel>(view: new TextLabel()
            {
                ParentOrigin = NUI.Position.ParentOriginTopLeft,
                Size2D = new NUI.Size2D(width: (int)ContentView.SizeWidth - 205, height: 50),
                Position2D = new NUI.Position2D(x: 56, y: 618),
                Text = TextResourceHPA.TV_SID_HOTEL_STEP_1_TURN_BT_MOBILE_DEVICE,
                HorizontalAlignment = NUI.HorizontalAlignment.Begin,
                VerticalAlignment = NUI.VerticalAlignment.Center
            });
            txbDescriptionOne.EnableAutoReverse = true;
            txbDescriptionOne.PositionUsesPivotPoint = true;
            txbDescriptionOne.PivotPoint = NUI.Position.ParentOriginTopLeft;

            if (txbDescriptionOne.Value != null)
            {
                // isUXPrincipleStyle is set, but this string is not a key of the style table, so
                // it is parsed as given: weight 500, color FFFFFF, alpha 1.0, 24 pixels.
                txbDescriptionOne.Value.BindStyle(strStyle: "R_500_FFFFFF_1.0_24", isUXPrincipleStyle: true);
                ContentView.Add(child: txbDescriptionOne.Value);
            }

            txbDescriptionTwo = new ReversableView<TextLabel>(view: new TextLabel()
            {
                ParentOrigin = NUI.Position.ParentOriginTopLeft,
                Size2D = new NUI.Size2D(width: (int)ContentView.SizeWidth - 205, height: 50),
                Position2D = new NUI.Position2D(x: 56, y: 658),
                Text = TextResourceHPA.TV_SID_HOTEL_STEP_2_TAP_TV_NAME_LIST_CONNECT,
                HorizontalAlignment = NUI.HorizontalAlignment.Begin,
                VerticalAlignment = NUI.VerticalAlignment.Center
            });
            txbDescriptionTwo.EnableAutoReverse = true;
            txbDescriptionTwo.PositionUsesPivotPoint = true;
            txbDescriptionTwo.PivotPoint = NUI.Position.ParentOriginTopLeft;

            if (txbDescriptionTwo.Value != null)
            {
                // Same style as step one, so both step lines look the same.
                txbDescriptionTwo.Value.BindStyle(strStyle: "R_500_FFFFFF_1.0_24", isUXPrincipleStyle: true);
                ContentView.Add(child: txbDescriptionTwo.Value);
            }
        }

        /// <summary>
        /// Called when the Connection Guide View is being destroyed.
        /// </summary>
        /// <param name="type">Information on the type</param>
        protected override void Dispose(NUI.DisposeTypes type)
        {
            Logger.Debug(string.Format("DisposeTypes: {0}", type));
            // Each call resolves to the ReversableView overload, which disposes the wrapper and
            // nulls the field. All three labels are released before base.Dispose runs.
            HotelPopupUtil.DisposeAndErase(view: ref txbDeviceName);
            HotelPopupUtil.DisposeAndErase(view: ref txbDescriptionOne);
            HotelPopupUtil.DisposeAndErase(view: ref txbDescriptionTwo);
            base.Dispose(type);
        }
    }
}
