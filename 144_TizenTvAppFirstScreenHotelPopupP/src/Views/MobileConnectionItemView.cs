using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Views
{
    /// <summary>
    /// Represents the Connection Guide item when change connection method instead of RIS SCREEN display
    /// <see cref="Tizen.TV.FLUX.Component.Component"/>
    /// </summary>
    internal class MobileConnectionItemView : Component
    {
        /// <summary>
        /// Change connection guide
        /// </summary>
        public delegate void ConnectionGuideSelectedHandler();

        /// <summary>
        /// The focused
        /// </summary>
        public delegate void ConnectionGuideFocusedHandler();

        /// <summary>
        /// Occurs when [connection guide selected event].
        /// </summary>
        public event ConnectionGuideSelectedHandler ConnectionGuideSelectedEvent;

        /// <summary>
        /// Occurs when [connection guide focused event].
        /// </summary>
        public event ConnectionGuideFocusedHandler ConnectionGuideFocusedEvent;

        /// <summary>
        /// For the ImageTile on MobileConnectionForm.
        /// </summary>
        private readonly ImageTileBottom imageTile;

        /// <summary>
        /// For the ImageBox on MobileConnectionForm.
        /// </summary>
        private readonly ImageBox imageBox;

        /// <summary>
        /// For the icon of ImageTile components
        /// </summary>
        private readonly string strIcon;

        /// <summary>
        /// For the size status
        /// </summary>
        private readonly UnitSize unfocusedSize = new UnitSize(width: 34, height: 28);

        /// <summary>
        /// For the scale factor status
        /// </summary>
        private readonly NUI.Vector3 unfocusedScaleFactor = new NUI.Vector3(x: 1.0f, y: 1.0f, z: 1.0f);

        /// <summary>
        /// For the scale factor status
        /// </summary>
        private readonly NUI.Vector3 selectedScaleFactor = new NUI.Vector3(x: 1.1f, y: 1.1f, z: 1.0f);

        /// <summary>
        /// For the scale factor status
        /// </summary>
        private readonly NUI.Vector3 focusedScaleFactor = new NUI.Vector3(x: 1.2f, y: 1.2f, z: 1.0f);

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileConnectionItemView" /> class.
        /// </summary>
        /// <param name="strIconPath">The strIcon</param>
        /// <param name="strText">The strText</param>
        public MobileConnectionItemView(string strIconPath, string strText)
        {
            // The icon path is kept in a field so the inner tile can use it later as its main
            // image.
            strIcon = strIconPath;

            Logger.Debug("Icon: " + strIconPath + " Text: " + strText);
            Focusable = true;
            UnitSize = unfocusedSize;
            // The inner tile gets the same unit size as this view, so its layout fills the
            // focusable outer component exactly.
            imageTile = new ImageTileBottom(themeDataId: "C_ImageTileBottom_06")
            {
                Name = "ImageTile",
                UnitSize = unfocusedSize,
                BackgroundColor = NUI.Color.Transparent,
                Focusable = false,
                MainText = strText,
            };
            Add(child: imageTile);
            // Scale states, the icon and the overlay color are set only when the tile exposes an
            // "AdditionalInfo2" element. If it is missing, the item stays at a fixed scale, has no
            // icon, and imageBox stays null.
            ImageTileBasic imgTile = imageTile.GetElement(name: "AdditionalInfo2") as ImageTileBasic;
            if (imgTile != null)
            {
                imgTile.Focusable = false;
                imageTile.State.ChangeStatePropertyValue(state: StateUtility.StateAll, attribute: "BackgroundColor", value: NUI.Color.Transparent);
                State.ChangeStatePropertyValue(state: StateUtility.Normal, attribute: "Scale", value: unfocusedScaleFactor);
                // Focused scale is 1.2, above selected at 1.1 and normal at 1.0. Z stays 1.0 so
                // only width and height grow.
                State.ChangeStatePropertyValue(state: StateUtility.NormalFocused, attribute: "Scale", value: focusedScaleFactor);
                State.ChangeStatePropertyValue(state: StateUtility.Selected, attribute: "Scale", value: selectedScaleFactor);
                imgTile.UnitSize = new UnitSize(width: 12, height: 12);
                imgTile.MainImageResourceURL = strIcon;
                UIPlate plate = imgTile.GetElement(name: "UIPlate") as UIPlate;
                if (plate != null)
                {
                    plate.State.ChangeStatePropertyValue(state: StateUtility.NormalFocused, attribute: "BackgroundPlaneColor", value: NUI.Color.White);
                }

                // This may be null, so the focus handlers check it before they change the overlay
                // color.
                imageBox = imgTile.GetElement(name: "MainImage") as ImageBox;

                if (imageBox != null)
                {
                    imageBox.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";
                }
            }

            TextTileBase textTile = imageTile.GetElement(name: "TextTile") as TextTileBase;
            if (textTile != null)
            {
                TextBox textBox = textTile.GetElement(name: "MainText") as TextBox;
                if (textBox != null)
                {
                    // Long labels scroll as a marquee instead of being cut off. The tile is
                    // narrow, 34 units wide.
                    textBox.OverflowOption = TextBox.OverflowOptions.Marquee;
                    textBox.AutoScrollLoopDelay = 1.0f;
                    textBox.HorizontalAlign = NUI.HorizontalAlignment.Center;
                }
            }

            // The layout is refreshed after all child states and styles are set, so the first
            // frame already shows them.
            imageTile.UpdateLayout();
            // These handlers are removed in Dispose; keep the two lists matched.
            KeyEvent += OnKeyEvent;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
        }

        /// <summary>
        /// Handles the FocusLost event.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The e</param>
        private void OnFocusLost(object sender, EventArgs e)
        {
            if (imageBox != null)
            {
                imageBox.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";
            }
            // Focus is mirrored onto the inner tile by hand because the tile itself is not
            // focusable.
            imageTile.KillFocus();

            imageTile.UpdateLayout();
        }

        /// <summary>
        /// Handles the FocusGained event.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The e</param>
        private void OnFocusGained(object sender, EventArgs e)
        {
            if (imageBox != null)
            {
                imageBox.ThemeColor["OverlayColor"].ColorChip = "CC_Basic2100";
            }
            imageTile.SetFocus();

            imageTile.UpdateLayout();

            // This is raised last, after the visual focus state has been applied.
            ConnectionGuideFocusedEvent?.Invoke();
        }

        /// <summary>
        /// Handles the KeyEvent.
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="e">The e</param>
        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            // Only key-down is handled, so a single press raises the selection event once, not on
            // both down and up.
            if ((int)NUI.Key.StateType.Down == (int)e.Key.State)
            {
                Logger.Debug("MobileConnectionItemView.OnKeyEvent Pressed Key: " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName.Equals("Return"))
                {
                    ConnectionGuideSelectedEvent?.Invoke();
                    // Returning true consumes Return so it does not travel further. All other keys
                    // return false and keep propagating.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Called when the Connection Guide View is being destroyed.
        /// </summary>
        /// <param name="type">Information on the type</param>
        protected override void Dispose(NUI.DisposeTypes type)
        {
            Logger.Debug(string.Format("DisposeTypes: {0}", type));
            // Handlers are removed before base disposal so no event can reach a view that is half
            // disposed.
            FocusLost -= OnFocusLost;
            FocusGained -= OnFocusGained;
            KeyEvent -= OnKeyEvent;
            base.Dispose(type);
        }
    }
}
