/*
 * Builds a guide panel that asks the user to create a home map for the selected location. A linear
 * base layout stacks a message, a frame animation and two buttons. The constructor stores the
 * location, creates the layouts, then the components, then nests them; the owner reads Layout to
 * place the panel and calls PlayAnimation, StopAnimation and UpdateSelectedLocation as needed. The
 * left button runs the SSO sign-in, permission and TV-registration checks, then opens an error, QR
 * or map-editing popup; the right button moves focus to the Devices tab search view and asks
 * MapController to create a map file. Focusing either button speaks its label through TTS.
 */
using MimeVex.ExtraService;
using MimeVex.STComponent.Popups;
using MimeVex.Utility;
using RendaVan.Common;
using RendaVan.STMapModel;
using RendaVan.STMapModel.Communication;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.DevicesTab
{
    public class BuildMapGuide
    {
        /// <summary>
        /// Alpha channel of the red, green and blue background tints on the animation layout, the
        /// button layout and the message; at 0 those tints are fully transparent.
        /// </summary>
        private float onlyForDev = 0f;
        private Layout baseLayout;
        private Layout textLayout;
        private Layout animationLayout;
        private Layout buttonLayout;
        private TextBox topMessage;
        private FrameImageBox roomAnimation;
        private ButtonBasicText createMyHouseMapButton;
        private ButtonBasicText useBasicMapButton;

        /// <summary>
        /// Location that the message and both button actions refer to, set by the constructor and
        /// by UpdateSelectedLocation; the left action and the first message text tolerate null, but
        /// the right action and UpdateSelectedLocation read its members directly.
        /// </summary>
        private Location currentSelectedLocation;

        /// <summary>
        /// Root of the guide; the class builds it but does not attach it, so the owner must add it
        /// to its own view.
        /// </summary>
        public Layout Layout
        {
            get
            {
                return baseLayout;
            }
        }

        public ButtonBasicText CreateMyHouseMapButton
        {
            get
            {
                return createMyHouseMapButton;
            }
        }

        public ButtonBasicText UseBasicMapButton
        {
            get
            {
                return useBasicMapButton;
            }
        }

        public BuildMapGuide(Location location)
        {
            Logger.Start();
            // Must be set before UIInit, because CreateComponents reads the location's name into
            // the message.
            currentSelectedLocation = location;
            UIInit();
        }

        public void UpdateSelectedLocation(Location location)
        {
            currentSelectedLocation = location;
            // Rebuilds the message from the resource template, replacing each {0} with the new
            // name; if the resource is null, Text becomes null. Requires a non-null location,
            // since Name is read without a null check.
            topMessage.Text = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_BUILD_A_MAP_AND_VIEW_AT_A_GLANCE?.Replace("{0}", currentSelectedLocation.Name);
        }

        private void UIInit()
        {
            // Layouts must exist before the Add calls below, and components are created afterwards
            // and placed into them.
            CreateLayouts();
            CreateComponents();

            baseLayout.Add(textLayout);
            baseLayout.Add(animationLayout);
            baseLayout.Add(buttonLayout);
            baseLayout.UpdateLayout();

            textLayout.Add(topMessage);
            animationLayout.Add(roomAnimation);
            buttonLayout.Add(createMyHouseMapButton);
            buttonLayout.Add(useBasicMapButton);
            baseLayout.UpdateLayout();
        }

        private void CreateLayouts()
        {
            baseLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "Base Layout",
                UnitSize = new UnitSize(219, 109),
                LayoutParam = { Align = Aligns.VerticalCenter},
            };
            // The base layout fills its parent in both directions, and its 4-unit item gap
            // separates the text, animation and button rows.
            baseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            baseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            baseLayout.LayoutParam.ItemGap = 4;

            textLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "text Layout",
                UnitSizeHeight = 15,
                LayoutParam = { type = LayoutTypes.Linear, Align = Aligns.VerticalCenter },
            };
            textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            // Absolute layout sized exactly like roomAnimation (120 by 63), with 3 units of bottom
            // padding.
            animationLayout = new Layout(LayoutTypes.Absolute)
            {
                Name = "Body Layout",
                BackgroundColor = new Color(1f, 0f, 0f, onlyForDev),
                UnitSize = new UnitSize(120, 63),
                LayoutParam = { Align = Aligns.Bottom, Padding = { Left = 0, Top = 0, Right = 0, Bottom = 3} },
            };

            buttonLayout = new Layout(LayoutTypes.Grid)
            {
                Name = "Button Layout",
                UnitSizeHeight = 8,
                BackgroundColor = new Color(0f, 1f, 0f, onlyForDev),
                LayoutParam = { Align = Aligns.VerticalCenter },
            };
            buttonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            // The grid row keeps its natural height and fills the width while keeping its ratio;
            // it holds the two 55-unit-wide buttons.
            buttonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT_KEEPING_RATIO;

            baseLayout.Add(textLayout);
            baseLayout.Add(animationLayout);
            baseLayout.Add(buttonLayout);
            baseLayout.UpdateLayout();
        }

        private void CreateComponents()
        {
            // The first text uses currentSelectedLocation?.Name, so with a null location
            // string.Replace gets null and removes the {0} placeholder instead of throwing.
            topMessage = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(189, 15),
                Text = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_BUILD_A_MAP_AND_VIEW_AT_A_GLANCE?.Replace("{0}", currentSelectedLocation?.Name),
                PointSize = Constant.T40,
                TextWeight = "QuavilorOneUI_500",
                OverflowOption = TextBox.TextOverflowOptionType.Stop,
                UnitPadding = new Extents(0, 0, 8, 0),
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center, 
                BackgroundColor = new Color(0f, 0f, 1f, onlyForDev),
            };
            // Text colour comes from a theme colour chip rather than a fixed colour.
            topMessage.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            // Frame animation loaded from a JSON resource; it does not start here, so the owner
            // must call PlayAnimation.
            roomAnimation = new FrameImageBox
            {
                UnitSize = new UnitSize(120, 63),
                JsonFilePath = GlobalImageResourceManager.GetImageResourcePath("st_loggedout_animation.json"),
                LoopCount = -1,
            };
            createMyHouseMapButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Name = "Left Button",
                UnitSize = new UnitSize(55, 9),
                Focusable = true,
                Text = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCNOV_BUILD_MY_HOME_MAP,
            };
            // Each button triggers its action from Execute and from a state change that ends in
            // the focused state, as a press does; other state changes run nothing.
            createMyHouseMapButton.StateChangedEvent += ButtonLeftStateChangedEvent;

            useBasicMapButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Name = "Right Button",
                UnitSize = new UnitSize(55, 9),
                Focusable = true,
                Text = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCNOV_USE_BASIC_MAP,
            };
            useBasicMapButton.StateChangedEvent += ButtonRightStateChangedEvent;

            // Both buttons share one focus handler, which reads the label from the sender.
            createMyHouseMapButton.FocusGained += OnButtonFocusGained;
            useBasicMapButton.FocusGained += OnButtonFocusGained;

            createMyHouseMapButton.Execute += OnButtonLeftExecuteEvent;
            useBasicMapButton.Execute += OnButtonRightExecuteEvent;
        }

        public void PlayAnimation()
        {
            roomAnimation.Play();
        }
        public void StopAnimation()
        {
            // Stopping leaves the first frame on screen rather than the frame reached so far.
            roomAnimation.Stop(FrameImageBox.EndActions.DisplayFirstFrameImage);
        }

        private void ButtonLeftStateChangedEvent(object sender, ButtonBase.StateChangedArgs e)
        {
            Logger.Start();
            // Only the exact state name NormalFocused triggers the action, and StateName must not
            // be null or Equals throws.
            if (e.StateName.Equals("NormalFocused"))
            {
                ButtoneLeftAction();
            }
        }

        private void ButtonRightStateChangedEvent(object sender, ButtonBase.StateChangedArgs e)
        {
            Logger.Start();
            if (e.StateName.Equals("NormalFocused"))
            {
                ButtoneRightAction();
            }
        }

        private void OnButtonLeftExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Start();
            ButtoneLeftAction();
        }

        private void OnButtonRightExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Start();            ButtoneRightAction();
        }

        /// <summary>
        /// Checks run in order, and the first failure opens a popup anchored to the currently
        /// focused view and stops: no SSO sign-in, then Monitor or TV_None permission, then a TV
        /// not registered as a thing (QR popup). Only when all pass is a map notification pushed
        /// and the edit popup opened. A null location passes the permission check, since null
        /// equals neither value.
        /// </summary>
        private void ButtoneLeftAction()
        {
            Logger.Start();
            if (!CommonUtility.IsSSOLogin())
            {
                new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.SignIn, string.Empty, string.Empty).Activate();
                Logger.Error("SSO is not logged in");
                return;
            }

            Logger.Info($"currentSelectedLocationItem.LocationId {currentSelectedLocation?.LocationId} - Name:{currentSelectedLocation?.Name}, Permission:{currentSelectedLocation?.PermissionType}");
            if ((currentSelectedLocation?.PermissionType == ZenlaLix.Enum.LocationPermissionType.Monitor)
                || (currentSelectedLocation?.PermissionType == ZenlaLix.Enum.LocationPermissionType.TV_None))
            {
                new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.ControlOnlyPermission, string.Empty, string.Empty).Activate();
                return;
            }

            if (!STComponent.ViewModels.Generals.ThingRegistrationViewModel.IsTVRegisteredAsThing())
            {
                QRPopup qrPopup = new QRPopup(FocusManager.Instance.GetCurrentFocusView());
                Logger.Info("TV is not registered as thing.");
                qrPopup.Activate();
                return;
            }

            MapCommunication.GetInstance().PushNotify();
            new EditMapPopup(FocusManager.Instance.GetCurrentFocusView()).Activate();
        }

        /// <summary>
        /// Unlike the left action, this one has no sign-in or registration check. Focus moves to
        /// the Devices tab search view first, so the permission error popup is anchored there, and
        /// focus stays there on success too. Requires a non-null location, since its members are
        /// read directly.
        /// </summary>
        private void ButtoneRightAction()
        {
            Logger.Info($"currentSelectedLocationItem.LocationId {currentSelectedLocation.LocationId} - Name:{currentSelectedLocation.Name}, Permission:{currentSelectedLocation.PermissionType}");
            var focusAlogorithm = STCustomFocusAlgorithm.Instance.GetConstView(ZenlaLix.Enum.ConstViewItem.DevicesTabSearch);
            FocusManager.Instance.SetCurrentFocusView(focusAlogorithm);
            if ((currentSelectedLocation.PermissionType == ZenlaLix.Enum.LocationPermissionType.Monitor)
                || (currentSelectedLocation.PermissionType == ZenlaLix.Enum.LocationPermissionType.TV_None))
            {
                ErrorPopup errorPopup = new ErrorPopup(focusAlogorithm, ErrorPopupType.ControlOnlyPermission, string.Empty, string.Empty);
                errorPopup.Activate();
                return;
            }
            // Reached only with a permission other than Monitor or TV_None; the map file is
            // created for the location's ID.
            MapController.GetInstance().CreateMapFile(currentSelectedLocation.LocationId);
        }

        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            // A sender that is not a ButtonBasicText is ignored, and a null label is spoken as an
            // empty string.
            ButtonBasicText btn = sender as ButtonBasicText;
            if (btn != null)
            {
                TtsService.Instance.Play(btn.Text ?? "");
            }
        }
    }
}
