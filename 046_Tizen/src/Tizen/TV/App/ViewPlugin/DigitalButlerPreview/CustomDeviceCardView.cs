/*
 * Defines a device card that looks up its preset's child elements by name and pushes icon and text
 * values into them through write-only properties. Focus changes tint the active icon black or
 * white, unless its width marks the disconnect icon. They also animate the card between scale 1.0
 * and 1.2 on the shared scale animation, then pass the event to the base card, which records focus
 * and refreshes the layout. Dispose clears the rollback timer before the base teardown and then
 * drops the cached element references.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    public class CustomDeviceCardView : CustomCardBaseTitle
    {
        private ImageBox activeIcon;
        private ImageBox deviceIcon;
        private TextBox deviceName;
        private TextBox roomName;
        private TextBox deviceState;
        /// <summary>
        /// Stopped, disposed and set to null in Dispose; ClearTimer returns at once when it is
        /// still null.
        /// </summary>
        protected Timer rollbackStateTimer;

        public CustomDeviceCardView(string preseName) : base(preseName)
        {
            loadedFlag = true;
            UnitSize = Globals.F_CARD_SIZE;

            // Queues a move to the resting scale of 1.0 with the out curve, the same target used
            // when focus is lost.
            scaleAnimation.AnimateTo(this, "Scale", new Vector3(1f, 1f, 1f), new AlphaFunction(Constant.CURVE_OUT_V1, Constant.CURVE_OUT_V2));
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Runs before base.Dispose, which lowers the shared card count and resets loadedFlag.
            ClearTimer(ref rollbackStateTimer);

            base.Dispose(type);
            // Only the cached references are dropped here; the elements themselves are not
            // disposed by this class.
            activeIcon = null;
            deviceIcon = null;
            deviceName = null;
            roomName = null;
            deviceState = null;
        }

        protected Layout ActiveIconBGInc
        {
            get
            {
                return GetElement("ActiveIconImageBg") as Layout;
            }
        }

        protected Layout DeviceIconArea
        {
            get
            {
                return GetElement("deviceIconArea") as Layout;
            }
        }

        protected ImageBox ActiveIconInc
        {
            get
            {
                // The lookup repeats on every get until it finds an ImageBox; after that the
                // cached instance is returned.
                activeIcon = activeIcon ?? GetElement("ActiveIconImageView") as ImageBox;
                return activeIcon;
            }
        }

        protected string DeviceIcon
        {
            set
            {
                // Same lazy lookup as ActiveIconInc: while no matching ImageBox is found the field
                // stays null and the value is dropped.
                deviceIcon = deviceIcon ?? GetElement("IconImage") as ImageBox;
                if (deviceIcon != null)
                {
                    deviceIcon.SetImageResource(value);
                }
            }
        }

        protected string DeviceName
        {
            set
            {
                // Looked up by the preset key NameLabel; the text is discarded while no TextBox is
                // found.
                deviceName = deviceName ?? GetElement("NameLabel") as TextBox;
                if (deviceName != null)
                {
                    deviceName.UpdateText(value);
                }
            }
        }

        protected string RoomName
        {
            set
            {
                roomName = roomName ?? GetElement("RoomLabel") as TextBox;
                if (roomName != null)
                {
                    roomName.UpdateText(value);
                }
            }
        }

        protected string DeviceState
        {
            set
            {
                deviceState = deviceState ?? GetElement("StateLabel") as TextBox;
                if (deviceState != null)
                {
                    deviceState.UpdateText(value);
                }
            }
        }

        public override void OnItemFocusGained(object sender, EventArgs e)
        {
            PreviewLogger.Entry();

            // A width equal to F_DISCONNECT_ICON_W marks the disconnect icon, whose overlay is
            // left unchanged; any other icon is tinted black while focused.
            if (ActiveIconInc.UnitSize.Width != Globals.F_DISCONNECT_ICON_W)
            {
                ActiveIconInc.OverlayColor = Color.Black;
            }

            // Raised so the card, scaled up to 1.2, draws above neighbouring cards.
            RaiseToTop();
            scaleAnimation.AnimateTo(this, "Scale", new Vector3(1.2f, 1.2f, 1f), new AlphaFunction(Constant.CURVE_ELASTIC_V1, Constant.CURVE_ELASTIC_V2));
            scaleAnimation.Play();
            // The base call runs after the animation starts; it sets focusFlag and calls
            // UpdateLayout.
            base.OnItemFocusGained(sender, e);
        }

        public override void OnItemFocusLost(object sender, EventArgs e)
        {
            PreviewLogger.Entry();

            if (ActiveIconInc.UnitSize.Width != Globals.F_DISCONNECT_ICON_W)
            {
                // Restores the white tint set on focus gain, again skipping the disconnect icon.
                ActiveIconInc.OverlayColor = Color.White;
            }

            scaleAnimation.AnimateTo(this, "Scale", new Vector3(1f, 1f, 1f), new AlphaFunction(Constant.CURVE_OUT_V1, Constant.CURVE_OUT_V2));
            scaleAnimation.Play();
            base.OnItemFocusLost(sender, e);
        }

        public override void OnSelected()
        {
            PreviewLogger.Entry();
            base.OnSelected();
        }
        public override void OnClicked(bool hidePlaceIcon = false)
        {
            // The caller's hidePlaceIcon is ignored; false is always passed on.
            base.OnClicked(false);
        }

        public override void OnFocused()
        {
            PreviewLogger.Entry();
            base.OnFocused();
        }
        public override void OnUnfocused()
        {
            PreviewLogger.Entry();
            base.OnUnfocused();
        }
        /// <summary>
        /// Sets opacity to 0.4 when dim is true and back to 1 otherwise, logging either change.
        /// </summary>
        protected void dimCard(bool dim)
        {
            if (dim)
            {
                PreviewLogger.Error("dim the card");
                this.Opacity = 0.4f;
            }
            else
            {
                PreviewLogger.Error("brighten the card");
                this.Opacity = 1f;
            }
        }
    }
}
