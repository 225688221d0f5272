/*
 * Shows a full-screen dialog that proposes a movie or game scene for the room the screen is
 * registered in. The constructor finds the screen device, its room, and that room's lights, blinds
 * and robot cleaners. Activate builds the layout tree on a new window layer, fills the texts and
 * icons for the scene type, focuses the Add button and reads the page aloud. Add runs
 * CreateNewSceneAsync, while Cancel and Back call Deactivate, which removes the layer, moves focus
 * and disposes the collected views. Window resizes switch the sizing of the action list, the
 * description and the images between landscape and portrait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using RendaVan.STViewModel;
using MimeVex.Style;
using MimeVex.Utility;
using Newtonsoft.Json;
using RendaVan.Common;
using Layout = Tizen.TV.FLUX.Component.Layout;
using Tizen.NUI.BaseComponents;

namespace MimeVex.STComponent.AddScene
{
    internal partial class SceneRecommendationView
    {
        /// <summary>
        /// Set once in the constructor. It decides the texts, images, action rows and command set,
        /// and any value other than Movie is shown with the game texts.
        /// </summary>
        private ZenlaLix.Enum.CreateSceneType sceneType;
        private ZenlaLix.AppCoreData.Location currentSelectedLocation;
        /// <summary>
        /// The screen device as stored in its room. It stays null when the screen is not found in
        /// the selected location, and Init then closes the view.
        /// </summary>
        private ZenlaLix.AppCoreData.Device self;
        /// <summary>
        /// The room holding the screen. Its name becomes the second part of the scene name built in
        /// ChangeDuplicatedName.
        /// </summary>
        private ZenlaLix.AppCoreData.Room selfRegisteredRoom;
        /// <summary>
        /// Filled by DeviceInitialize from the screen's room only. Together with blinds and
        /// robotcleaners, it decides which action rows are shown and which devices get actions.
        /// </summary>
        private readonly List<ZenlaLix.AppCoreData.Device> lights = new List<ZenlaLix.AppCoreData.Device>();
        private readonly List<ZenlaLix.AppCoreData.Device> blinds = new List<ZenlaLix.AppCoreData.Device>();
        private readonly List<ZenlaLix.AppCoreData.Device> robotcleaners = new List<ZenlaLix.AppCoreData.Device>();
        private readonly SmartThingsViewModel vm = SmartThingsViewModel.GetInstance(false);
        /// <summary>
        /// Collects the layouts and image and text boxes added to it so Deactivate can dispose them
        /// in one call.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Debug switch. At 0, the tint alpha and the border width are both 0, so the debug
        /// backgrounds and red borders are invisible. A positive value such as 0.5 makes the tints
        /// half visible and sets the border to 1. The border is computed once, when the type is
        /// first used.
        /// </summary>
        private static float developModeOnly = 0f;
        private static uint border = (uint)(developModeOnly > 0f ? 1 : 0);

        private Layer baseLayer;
        private RootLayout rootLayout;

        private Layout layout_1_1;  // layout_1_1_1.title, description, layout_1_1_2.images
        private Layout layout_1_1_1;
        private Layout layout_1_1_2;

        private Layout layout_1_2;  // layout_1_2_1 :: actions, layout_1_2_2 :: willBeActivated, layout_1_2_3 checkbox
        private Layout layout_1_2_1;
        private Layout layout_1_2_2;
        private Layout layout_1_2_3;

        private Layout layout_1_3;  // buttons

        private TextBox title;
        private TextBox description;
        private ImageBox sceneCardImage;
        private ImageBox tvIcon;
        private ImageBox flowIcon;
        private ImageBox lightIcon;
        private ImageBox blindIcon;
        private ImageBox vacuumIcon;

        private TextBox willBeActivated;

        private CheckBox checkboxFavorite;
        private TextBox checkBoxLabel;

        private ButtonBasicText addButton;
        private ButtonBasicText CancelButton;

        /// <summary>
        /// The context passed in by the caller. CreateNewSceneAsync posts its post-request UI work
        /// to it.
        /// </summary>
        private TizenSynchronizationContext context;

        private bool disposedValue = false;
        public bool IsDisposed => disposedValue;
        /// <summary>
        /// Read in the constructor and refreshed by OnWindowResized. Every orientation-dependent
        /// size choice reads this field.
        /// </summary>
        private Window.WindowOrientation currentOrientation;

        /// <summary>
        /// Set by CreateNewSceneAsync once a request is started, and never cleared in this class.
        /// </summary>
        private bool reqeustedCreate = false;

        /// <summary>
        /// Only gathers data: no UI exists until Activate runs. The orientation is read here
        /// because InitMiddleArea and MakeActionText size their controls by it during Init.
        /// </summary>
        public SceneRecommendationView(TizenSynchronizationContext context, ZenlaLix.AppCoreData.Location currentSelectedLocation, ZenlaLix.Enum.CreateSceneType type = ZenlaLix.Enum.CreateSceneType.Movie)
        {
            Logger.Start();
            this.context = context;
            this.currentSelectedLocation = currentSelectedLocation;
            this.sceneType = type;
            this.currentOrientation = Window.Instance.GetCurrentOrientation();
            DeviceInitialize();
        }

        /// <summary>
        /// The resize handler is attached before Init. Init always creates baseLayer, so
        /// Deactivate's detach, which runs only when baseLayer is set, pairs with this even when
        /// Init closes the view early.
        /// </summary>
        public void Activate()
        {
            Logger.Start();
            Window.Instance.Resized += OnWindowResized;
            Init();
        }

        /// <summary>
        /// Reapplies the orientation-dependent sizes, then recomputes the root layout so the new
        /// policies take effect.
        /// </summary>
        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Logger.Start($"ROTATION : {Window.Instance.GetCurrentOrientation().ToString()}");
            currentOrientation = Window.Instance.GetCurrentOrientation();
            CheckAndApplyCorrectStyleForRotation();
            this.rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Landscape uses fixed widths and full-size images. Portrait stretches the action list,
        /// its rows, the middle area and the activation text to the parent, and switches the scene
        /// card and device icons to their minimum sizes. It reads controls created in Init, so it
        /// must only run after Init.
        /// </summary>
        private void CheckAndApplyCorrectStyleForRotation()
        {
            // Left
            layout_1_2_1.LayoutParam.WidthResizePolicy = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? ResizePolicyTypes.Fixed : ResizePolicyTypes.FillToParent;
            // Only children that are Layouts, the rows made by MakeActionText, are resized. Each
            // row is updated right away.
            foreach (var layout in layout_1_2_1.Children)
            {
                if (layout is Layout actionLayout)
                {
                    actionLayout.LayoutParam.WidthResizePolicy = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? ResizePolicyTypes.Fixed : ResizePolicyTypes.FillToParent;
                    actionLayout.UpdateLayout();
                }
            }

            // Middle
            layout_1_2_2.LayoutParam.WidthResizePolicy = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? ResizePolicyTypes.Fixed : ResizePolicyTypes.FillToParent;

            // Top
            // Image Resizing
            sceneCardImage.UnitSize = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? SceneRecommendation.SceneCardSize : SceneRecommendation.SceneCardSizeMinimum;
            tvIcon.UnitSize = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? SceneRecommendation.DeviceIconSize : SceneRecommendation.DeviceIconSizeMinimum;
            lightIcon.UnitSize = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? SceneRecommendation.DeviceIconSize : SceneRecommendation.DeviceIconSizeMinimum;
            blindIcon.UnitSize = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? SceneRecommendation.DeviceIconSize : SceneRecommendation.DeviceIconSizeMinimum;
            vacuumIcon.UnitSize = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? SceneRecommendation.DeviceIconSize : SceneRecommendation.DeviceIconSizeMinimum;
            //Text Ellipsis
            willBeActivated.LayoutParam.WidthResizePolicy = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? ResizePolicyTypes.Fixed : ResizePolicyTypes.FillToParent;
        }

        /// <summary>
        /// baseLayer is null only when Init never ran, in which case there is no layer to remove
        /// and no handler to detach. After the layer is removed, focus moves to the view that the
        /// custom focus algorithm returns for an upward move from no view. The dispose bag is
        /// disposed in every case.
        /// </summary>
        public virtual void Deactivate()
        {
            Logger.Start();
            if (baseLayer != null)
            {
                Window.Instance.Resized -= OnWindowResized;
                Window.Instance.RemoveLayer(baseLayer);
                FocusManager.Instance.SetCurrentFocusView(STCustomFocusAlgorithm.Instance.GetNextFocusableView(null, null, View.FocusDirection.Up));
            }
            disposeBag.Dispose();
        }

        /// <summary>
        /// All controls are built before the self check, so the early Deactivate has a layer to
        /// remove. SetDataForTop and SetDataForMiddle read self.SubDeviceType and need a non-null
        /// self.
        /// </summary>
        private void Init()
        {
            Logger.Start();
            InitLayouts();
            InitTopArea();
            InitMiddleArea();
            InitBottomArea();

            if (self == null)
            {
                Logger.Error($"self device is null.");
                this.Deactivate();
                return;
            }

            // middleBoxString collects the action texts that SetDataForMiddle added, for the
            // spoken summary.
            SetDataForTop();
            SetDataForMiddle(out string middleBoxString);
            FocusManager.Instance.SetCurrentFocusView(addButton);
            ReadTtsThisPage(middleBoxString);

            // Runs after SetDataForMiddle so the action rows it added exist and get orientation
            // sizing.
            CheckAndApplyCorrectStyleForRotation();
            this.rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Finds the screen by building a Device from the logged-in screen id and testing each
        /// room's list with Contains and Equals, so matching relies on Device equality rather than
        /// on the same instance. The first room that contains it becomes selfRegisteredRoom. Its
        /// devices are split into lights, blinds and robot cleaners by sub-type, and other types
        /// are ignored. If the location or the screen is not found, self stays null and the lists
        /// stay empty.
        /// </summary>
        private void DeviceInitialize()
        {
            Logger.Start();
            Dictionary<ZenlaLix.AppCoreData.Location, Dictionary<Room, List<Device>>> AllDevices
                    = vm.GetAllDevices();

            var key = new Device(RendaVan.Common.VconfTool.GetLoginedScreenDeviceId());
            Logger.Info($"self : {key}");
            if (AllDevices.TryGetValue(currentSelectedLocation, out Dictionary<Room, List<Device>> rooms))
            {
                // When no room matches, FirstOrDefault returns a default pair whose Key is null,
                // which the next check catches.
                selfRegisteredRoom = rooms.FirstOrDefault(kv => kv.Value.Contains(key)).Key;
                if (selfRegisteredRoom == null)
                {
                    Logger.Info($"Self screen({key}) is not registered as things. [{currentSelectedLocation.Name}]");
                    return;
                }
                if (rooms.TryGetValue(selfRegisteredRoom, out List<Device> devices))
                {
                    // Takes the instance from the room list rather than the lookup key, so self
                    // carries the stored sub-type that SetDataForTop and SetDataForMiddle compare.
                    self = devices?.FirstOrDefault(key.Equals);
                    Logger.Info($"Screen Registered at Location({currentSelectedLocation}) / Room ({selfRegisteredRoom})");
                }
                // Clearing first means each list reflects only this room's devices.
                lights.Clear();
                blinds.Clear();
                robotcleaners.Clear();
                // If the room lookup failed, devices is null and no device is added.
                devices?.ForEach(device =>
                {
                    if (device.SubDeviceType == Constant.SDev.BLIND)
                    {
                        blinds.Add(device);
                    }
                    else if (device.SubDeviceType == Constant.SDev.LIGHT)
                    {
                        lights.Add(device);
                    }
                    else if (device.SubDeviceType == Constant.SDev.ROBOT)
                    {
                        robotcleaners.Add(device);
                    }
                });
            }
            else
            {
                Logger.Error($"There are no devices for location({currentSelectedLocation}).");
            }
        }

        /// <summary>
        /// Scene Recommendation View Structure
        /// +-- 1-1 Upper Layout
        /// |    +-- 1-1-1 Text :: title, description 
        /// |    +-- 1-1-2 Icons
        /// +-- 1-2 Middle Layout
        /// |    +-- 1-2-1 What will really happen
        /// |    +-- 1-2-2 What will be activated
        /// |    +-- 1-2-3 Check To Save As Favorite
        /// +-- 1-3 Buttons
        /// </summary>
        private void InitLayouts()
        {
            Logger.Start();
            baseLayer = new Layer();
            baseLayer.Name = "Add Device Base";
            // The root layout wraps the new layer. Every area below is added to it in
            // top-to-bottom order.
            rootLayout = new RootLayout(baseLayer, LayoutTypes.Linear, true);
            rootLayout.TouchEvent += RootLayoutTouchEvent;

            // Adding the layer to the window puts the dialog on screen. Deactivate removes this
            // same layer.
            Window.Instance.AddLayer(baseLayer);

            layout_1_1 = new Layout()
            {
                Name = "Layout-1-1",
                BackgroundColor = new Color(1.0f, 0.5f, 0.5f, developModeOnly),
                UnitSizeHeight = 55,
                LayoutParam = new FluxLayoutParam()
                {
                    Type = LayoutTypes.Linear,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    Padding = new Padding()
                    {
                        Top = 9,
                    },
                    ItemGap = 1,
                },
            };

            layout_1_2 = new Layout()
            {
                Name = "Layout-1-2",
                BackgroundColor = new Color(0.5f, 1.0f, 0.5f, developModeOnly),
                LayoutParam = new FluxLayoutParam()
                {
                    Type = LayoutTypes.Linear,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.WrapChildren,
                    Align = Aligns.HorizontalCenter,
                    Padding = new Padding()
                    {
                        Left = 2,
                    },
                },
            };
            // The initial width follows the orientation at build time.
            // CheckAndApplyCorrectStyleForRotation later replaces it with Fixed or FillToParent.
            layout_1_2_1 = new Layout()
            {
                Name = "Layout-1-2-1",
                UnitSize = SceneRecommendation.ActionLIstSize,
                ThemeBackgroundColorChip = "CC_BG220",
                LayoutParam = new FluxLayoutParam()
                {
                    Type = LayoutTypes.Linear,
                    WidthResizePolicy = (Window.Instance.GetCurrentOrientation().Equals(Window.WindowOrientation.Landscape)) ? ResizePolicyTypes.UseNaturalSize : ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    Align = Aligns.HorizontalCenter,
                    ItemGap = 0,
                    Padding = new Padding()
                    {
                        Top = 3,
                        Bottom = 3,
                    },
                },
            };
            // Holds the activation text. In portrait it stretches to the parent, and
            // MinimumUnitSize bounds how far it can shrink.
            layout_1_2_2 = new Layout()
            {
                Name = "Layout-1-2-2",
                MinimumUnitSize = SceneRecommendation.WillBeActivatedSizeMinimum,
                UnitSize = SceneRecommendation.WillBeActivatedSize,
                BackgroundColor = new Color(0.5f, 0.0f, 0.9f, developModeOnly),
                LayoutParam = new FluxLayoutParam()
                {
                    Type = LayoutTypes.Relative,
                    WidthResizePolicy = (Window.Instance.GetCurrentOrientation().Equals(Window.WindowOrientation.Landscape)) ? ResizePolicyTypes.UseNaturalSize : ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    Align = Aligns.HorizontalCenter,
                }
            };
            // An absolute layout, so the focus plate and the checkbox row added in InitMiddleArea
            // overlap in the same area.
            layout_1_2_3 = new Layout()
            {
                Name = "Layout-1-2-3",
                UnitSize = SceneRecommendation.CheckBoxAreaSize,
                BackgroundColor = new Color(0.5f, 0.0f, 0.9f, developModeOnly),
                LayoutParam = new FluxLayoutParam()
                {
                    Type = LayoutTypes.Absolute,
                    WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    Align = Aligns.VerticalCenter,
                }
            };

            layout_1_3 = new Layout()
            {
                Name = "Layout-1-3",
                BackgroundColor = new Color(0.5f, 0.5f, 1.0f, developModeOnly),
                UnitSizeHeight = 17,
                LayoutParam = new FluxLayoutParam()
                {
                    Type = LayoutTypes.Relative,
                    WidthResizePolicy = ResizePolicyTypes.WrapChildren,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                    Align = Aligns.VerticalCenter,
                    ItemGap = 1,
                },
            };

            rootLayout.Add(layout_1_1);
            rootLayout.Add(layout_1_2);
            rootLayout.Add(layout_1_3);

            layout_1_2.Add(layout_1_2_1);
            layout_1_2.Add(layout_1_2_2);
            layout_1_2.Add(layout_1_2_3);
            // Updates the middle area once its three children are attached.
            layout_1_2.UpdateLayout();

            // Only views added to disposeBag are disposed by Deactivate.
            disposeBag.Add(layout_1_1);
            disposeBag.Add(layout_1_2);
            disposeBag.Add(layout_1_2_1);
            disposeBag.Add(layout_1_2_2);
            disposeBag.Add(layout_1_2_3);
            disposeBag.Add(layout_1_3);
        }

        /// <summary>
        /// Returning true marks every touch on the root as handled, so it does not pass on to views
        /// beneath the dialog layer.
        /// </summary>
        private bool RootLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            Logger.Info("Consume Please!!!");
            return true;
        }

        /// <summary>
        /// Creates the title and description with placeholder text, which SetDataForTop replaces.
        /// It also creates the scene card and device image boxes. Only the title and description
        /// are placed into a layout here, and the TV icon's image is chosen later by scene type and
        /// device kind.
        /// </summary>
        private void InitTopArea()
        {
            Logger.Start();
            title = new TextBox(Constant.Style.StyleTextBoxSingleLine1)
            {
                Name = "Title",
                UnitSizeHeight = 9,
                UnitSizeWidth = 100,
                Text = "Title Example",
                TextWeight = Constant.FontAttribute.QuavilorOneUI700,
                PointSize = Constant.T44,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                UnitPadding = new Extents(0, 0, 0, 0),
                // For Test
                BorderColor = Color.Red,
                BorderWidth = border,
                WidthResizePolicy = ResizePolicyType.FillToParent
            };
            // Text colors come from theme color chips rather than fixed colors, so they follow the
            // active theme.
            title.ThemeColor[Constant.ThemeColor.TextColor].ColorChip = "CC_Basic1100";
            description = new TextBox(Constant.Style.StyleTextBoxSingleLine1)
            {
                Name = "Description",
                UnitSizeHeight = 12,
                UnitSizeWidth = 100,
                Text = "Description",
                TextWeight = Constant.FontAttribute.QuavilorOneUI400,
                PointSize = Constant.T28,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                UnitPadding = new Extents(0, 0, 0, 0),
                // For Test
                BorderColor = Color.Red,
                BorderWidth = border,
                WidthResizePolicy = ResizePolicyType.FillToParent
            };
            description.ThemeColor[Constant.ThemeColor.TextColor].ColorChip = "CC_Basic180";

            layout_1_1_1 = new Layout(LayoutTypes.Linear)
            {
                BackgroundColor = new Color(0.3f, 0.3f, 0.1f, developModeOnly),
                UnitSize = SceneRecommendation.IconAreaSize,
                LayoutParam = new FluxLayoutParam()
                {
                    Type = LayoutTypes.Linear,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.WrapChildren,
                    ItemGap = 1,
                },
            };
            layout_1_1_2 = new Layout(LayoutTypes.Relative)
            {
                BackgroundColor = new Color(0.3f, 0.1f, 0.1f, developModeOnly),
                UnitSize = SceneRecommendation.IconAreaSize,
                LayoutParam = new FluxLayoutParam()
                {
                    Type = LayoutTypes.Relative,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    ItemGap = 2,
                    Align = Aligns.VerticalCenter,
                },
            };

            layout_1_1.Add(layout_1_1_1);
            layout_1_1.Add(layout_1_1_2);
            layout_1_1_1.Add(title);
            layout_1_1_1.Add(description);

            sceneCardImage = new ImageBox()
            {
                Name = "scenCardImage",
                UnitSize = SceneRecommendation.SceneCardSize,
                BorderColor = Color.Red,
                BorderWidth = border,
            };
            // The flow, light, blind and vacuum images are fixed here. Only the scene card and TV
            // icon depend on the scene type.
            flowIcon = new ImageBox()
            {
                Name = "flowIcon",
                UnitSize = SceneRecommendation.FlowIconSize,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_icon_flow.json"),
                BorderColor = Color.Red,
                BorderWidth = border,
            };
            tvIcon = new ImageBox()
            {
                Name = "tvIcon",
                UnitSize = SceneRecommendation.DeviceIconSize,
                BorderColor = Color.Red,
                BorderWidth = border,
            };
            lightIcon = new ImageBox()
            {
                Name = "lightIcon",
                UnitSize = SceneRecommendation.DeviceIconSize,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_movie_device_light.json"),
                BorderColor = Color.Red,
                BorderWidth = border,
            };
            blindIcon = new ImageBox()
            {
                Name = "blindIcon",
                UnitSize = SceneRecommendation.DeviceIconSize,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_movie_device_blind.json"),
                BorderColor = Color.Red,
                BorderWidth = border,
            };
            vacuumIcon = new ImageBox()
            {
                Name = "vacuumIcon",
                UnitSize = SceneRecommendation.DeviceIconSize,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_movie_device_vacuum.json"),
                BorderColor = Color.Red,
                BorderWidth = border,
            };

            disposeBag.Add(title);
            disposeBag.Add(description);
            disposeBag.Add(layout_1_1_1);
            disposeBag.Add(layout_1_1_2);
            disposeBag.Add(sceneCardImage);
            disposeBag.Add(flowIcon);
            disposeBag.Add(tvIcon);
            disposeBag.Add(lightIcon);
            disposeBag.Add(blindIcon);
            disposeBag.Add(vacuumIcon);
        }

        /// <summary>
        /// The focusable element is the UIPlate, not the CheckBox. The CheckBox starts checked and
        /// has Focusable set to false, and the plate's Return key and Execute handlers toggle it.
        /// Its focus handlers move the focus look onto the label and speak the state.
        /// </summary>
        private void InitMiddleArea()
        {
            willBeActivated = new TextBox(Constant.Style.StyleTextBoxMultiLine1)
            {
                Name = "WillBeActivated",
                MinimumUnitSize = SceneRecommendation.DescriptionBoxSizeMinimum,
                UnitSize = SceneRecommendation.DescriptionBoxSize,
                TextWeight = Constant.FontAttribute.QuavilorOneUI400,
                OverflowOption = TextBox.TextOverflowOption.WrapEllipsis,
                PointSize = Constant.T28,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                UnitPadding = new Extents(0, 0, 0, 0),
            };
            // Uses the orientation captured in the constructor, since the resize handler has not
            // run yet.
            willBeActivated.LayoutParam.WidthResizePolicy = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? ResizePolicyTypes.Fixed : ResizePolicyTypes.FillToParent;
            willBeActivated.ThemeColor[Constant.ThemeColor.TextColor].ColorChip = "CC_Basic170";

            layout_1_2_2.Add(willBeActivated);

            UIPlate checkbox = new UIPlate()
            {
                PlateType = UIPlate.RoundRect,
                UnitSize = SceneRecommendation.CheckBoxAreaSize,
                Focusable = true,
            };
            checkbox.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane200";
            // Two focus handlers run for the plate: one highlights the label, the other speaks the
            // label with yes or no.
            checkbox.FocusGained += OnFocusGained;
            checkbox.FocusGained += OnFocusGainedTTS;
            checkbox.FocusLost += OnFocusLost;
            checkbox.KeyEvent += OnKeyEvent;
            checkbox.Execute += OnCheckExecuted;

            Layout layout = new Layout()
            {
                LayoutParam = new FluxLayoutParam()
                {
                    Type = LayoutTypes.Relative,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    Align = Aligns.VerticalCenter,
                    ItemGap = 2,
                }
            };

            checkboxFavorite = new CheckBox(Constant.Style.StyleCheckBox1)
            {
                Name = "Save As Favorite",
                UnitSize = SceneRecommendation.CheckBoxSize,
                Focusable = false,
                Checked = true
            };
            layout.Add(checkboxFavorite);
            checkBoxLabel = new TextBox(Constant.Style.StyleTextBoxSingleLine1)
            {
                Name = "Save",
                UnitSize = SceneRecommendation.CheckBoxTextSize,
                Text = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_SET_AS_FAVORITES,
                TextWeight = Constant.FontAttribute.QuavilorOneUI500,
                OverflowOption = TextBox.TextOverflowOption.WrapEllipsis,
                PointSize = Constant.T28,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            checkBoxLabel.ThemeColor[Constant.ThemeColor.TextColor].ColorPreset = "CP_Info1100";
            layout.Add(checkBoxLabel);
            layout.UpdateLayout();

            layout_1_2_3.Add(checkbox);
            layout_1_2_3.Add(layout);
        }

        /// <summary>
        /// Execute on the plate flips the checkbox. CreateNewSceneAsync reads the checked state
        /// after the scene is created, to decide whether to add a favorite.
        /// </summary>
        private void OnCheckExecuted(object sender, Component.ExecuteEventArgs e)
        {
            checkboxFavorite.Checked = !checkboxFavorite.Checked;
        }

        /// <summary>
        /// Both buttons share the same key, focus and execute handlers, which tell them apart by
        /// comparing the sender with the fields.
        /// </summary>
        private void InitBottomArea()
        {
            addButton = new ButtonBasicText(Constant.Style.StyleButton1)
            {
                UnitSize = SceneRecommendation.ButtonSize,
                Text = SmartThingsAppResources.TextResources.Resources.COM_BUTTON_ADD_KR_WEB,
                Focusable = true,
            };
            CancelButton = new ButtonBasicText(Constant.Style.StyleButton1)
            {
                UnitSize = SceneRecommendation.ButtonSize,
                Text = SmartThingsAppResources.TextResources.Resources.COM_SID_CANCEL_ABBR_6,
                Focusable = true,
            };
            addButton.KeyEvent += OnButtonKeyEvent;
            CancelButton.KeyEvent += OnButtonKeyEvent;
            addButton.FocusGained += OnFocusGainedTTS;
            CancelButton.FocusGained += OnFocusGainedTTS;
            addButton.Execute += OnButtonExecutedAsync;
            CancelButton.Execute += OnButtonExecutedAsync;

            layout_1_3.Add(addButton);
            layout_1_3.Add(CancelButton);
        }

        /// <summary>
        /// Add awaits CreateNewSceneAsync, which closes the view itself once the request finishes,
        /// or returns early if a request was already started. Cancel closes right away.
        /// </summary>
        private async void OnButtonExecutedAsync(object source, Component.ExecuteEventArgs e)
        {
            if (source == addButton)
            {
                Logger.Info($"Make the {sceneType} scene");
                await CreateNewSceneAsync();
            }
            else if (source == CancelButton)
            {
                Logger.Info($"Close window");
                Deactivate();
            }
        }

        /// <summary>
        /// A button speaks its own text. Any other sender, which here is only the checkbox plate,
        /// speaks the label followed by yes or no for the current checked state.
        /// </summary>
        void OnFocusGainedTTS(object sender, System.EventArgs e)
        {
            if (sender is ButtonBasicText button)
                MimeVex.ExtraService.TtsService.Instance.Play(button.Text);
            else
                MimeVex.ExtraService.TtsService.Instance.Play(checkBoxLabel.Text + ", " + (checkboxFavorite.Checked ? SmartThingsAppResources.TextResources.Resources.COM_SID_YES : SmartThingsAppResources.TextResources.Resources.COM_SID_NO));
        }

        /// <summary>
        /// Return on Add starts CreateNewSceneAsync on a pool thread without waiting for it. The
        /// reqeustedCreate check there turns any second start into an early return. Return on
        /// Cancel, or Back on either button, closes the view. Handled keys return true; other keys
        /// and key-up events return false.
        /// </summary>
        private bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            this.rootLayout.UpdateLayout();
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    if (source == addButton)
                    {
                        Logger.Info($"Make the {sceneType} scene");
                        Task.Run(async () => await this.CreateNewSceneAsync());
                    }
                    else if (source == CancelButton)
                    {
                        Logger.Info($"Close window");
                        Deactivate();
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName == "Back")
                {
                    Deactivate();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Key handler for the checkbox plate: Return on key-down flips the checkbox and speaks
        /// only the new yes or no state, while the focus handler speaks the label as well.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                checkboxFavorite.Checked = !checkboxFavorite.Checked;
                MimeVex.ExtraService.TtsService.Instance.Play(checkboxFavorite.Checked ? SmartThingsAppResources.TextResources.Resources.COM_SID_YES : SmartThingsAppResources.TextResources.Resources.COM_SID_NO);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Label focus mirrors the plate's focus, so the label shows the focused look while the
        /// plate holds focus.
        /// </summary>
        void OnFocusLost(object sender, EventArgs e)
        {
            checkBoxLabel?.KillFocus();
        }

        void OnFocusGained(object sender, EventArgs e)
        {
            checkBoxLabel?.SetFocus();
        }

        /// <summary>
        /// Any type other than Movie gets the game texts and images. For both types, a screen whose
        /// sub-type is the monitor type gets monitor art instead of TV art. self is non-null here
        /// because Init returns before calling this when it is null.
        /// </summary>
        private void SetDataForTop()
        {
            if (sceneType == ZenlaLix.Enum.CreateSceneType.Movie)
            {
                title.Text = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_ADD_MOVIE_SCENE;
                description.Text = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_MAKE_ROOM_SUITABLE_FOR_WATCHING_MOVIES_WITH_A_SINGLE_BUTTON;

                sceneCardImage.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_card_movie.json");
                if (!self.SubDeviceType.Equals("x.com.st.d.monitor"))
                {
                    tvIcon.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_movie_device_tv.json");
                }
                else
                {
                    tvIcon.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_movie_device_monitor.json");
                }
            }
            else
            {
                title.Text = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_GAME_SCENE;
                description.Text = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_MAKE_ROOM_SUITABLE_FOR_PLAYING_GAMES;

                sceneCardImage.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_card_game.json");
                if (!self.SubDeviceType.Equals("x.com.st.d.monitor"))
                {
                    tvIcon.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_game_device_tv.json");
                }
                else
                {
                    tvIcon.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_game_device_monitor.json");
                }
            }

            // Replaces {0} in two localized templates with the location name and the app name. If
            // a template is null, its part becomes empty in the concatenation, leaving a leading
            // or trailing space.
            var prefix = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBDEC_ASSOCIATED_DEVICES_ACTIVATED?.Replace("{0}", currentSelectedLocation.Name);
            var suffix = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBDEC_CHECK_OR_EDIT_DETAILS_APP?.Replace("{0}", TextTool.GetSTNameText());
            willBeActivated.Text = prefix + " " + suffix;
            SetDeviceIcons();

            // Updates the top text layout after its title and description text change.
            layout_1_1_1.UpdateLayout();
        }

        /// <summary>
        /// Builds an "and" connector icon that uses the same size as the flow icon and is tinted by
        /// a theme chip.
        /// </summary>
        private ImageBox MakeAndIcon()
        {
            var ret = new ImageBox()
            {
                Name = "andIcon",
                UnitSize = SceneRecommendation.FlowIconSize,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("/recommendation/st_recomm_scene_icon_and.svg"),
                BorderColor = Color.Red,
                BorderWidth = border,
            };
            ret.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";
            return ret;
        }

        /// <summary>
        /// Adds a heading row, then one row per action that will run, mirroring the command sets:
        /// the screen always gets a row, lights and blinds only when the room has them, and robot
        /// cleaners only for Movie, matching PushDevice's exclusion in game scenes. Each row's text
        /// is also appended to forTTS with a trailing space.
        /// </summary>
        private void SetDataForMiddle(out string forTTS)
        {
            Logger.Start();
            forTTS = string.Empty;
            if (sceneType == ZenlaLix.Enum.CreateSceneType.Movie)
            {
                layout_1_2_1.Add(MakeActionText(string.Empty, SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_WHAT_HAPPENS_WHEN_YOU_RUN_MOVIE_SCENE, "CC_Basic190"));
                forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_WHAT_HAPPENS_WHEN_YOU_RUN_MOVIE_SCENE + " ";

                // A monitor gets the general display icon with the same text, since only the icon
                // differs.
                if (!self.SubDeviceType.Equals("x.com.st.d.monitor"))
                {
                    layout_1_2_1.Add(MakeActionText("ic_device_tv.json", SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_SCREEN_SOUND_MODES_SET_TO_MOVIE_MODE_IF_SUPPORTED, "CC_Point180"));
                    forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_SCREEN_SOUND_MODES_SET_TO_MOVIE_MODE_IF_SUPPORTED + " ";
                }
                else
                {
                    layout_1_2_1.Add(MakeActionText("ic_device_general_display.json", SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_SCREEN_SOUND_MODES_SET_TO_MOVIE_MODE_IF_SUPPORTED, "CC_Point180"));
                    forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_SCREEN_SOUND_MODES_SET_TO_MOVIE_MODE_IF_SUPPORTED + " ";
                }
                if (!Extensions.IsNullOrEmpty(lights))
                {
                    layout_1_2_1.Add(MakeActionText("ic_device_light_bulb.json", SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_LIGHTS_WILL_BE_SET_TO_20_BRIGHTNESS, "CC_Point180"));
                    forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_LIGHTS_WILL_BE_SET_TO_20_BRIGHTNESS + " ";
                }

                if (!Extensions.IsNullOrEmpty(blinds))
                {
                    layout_1_2_1.Add(MakeActionText("ic_device_shade.json", SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_BLINDS_WILL_BE_CLOSED, "CC_Point180"));
                    forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_BLINDS_WILL_BE_CLOSED + " ";
                }
                if (!Extensions.IsNullOrEmpty(robotcleaners))
                {
                    layout_1_2_1.Add(MakeActionText("ic_device_robot_vacuum_1.json", SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_ROBOT_CLEANER_WILL_RUN_IN_SILENT_MODE, "CC_Point180"));
                    forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_ROBOT_CLEANER_WILL_RUN_IN_SILENT_MODE + " ";
                }
            }
            else
            {
                layout_1_2_1.Add(MakeActionText(string.Empty, SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_WHAT_HAPPENS_WHEN_YOU_RUN_GAME_SCENE, "CC_Basic190"));
                forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_WHAT_HAPPENS_WHEN_YOU_RUN_GAME_SCENE + " ";

                if (!self.SubDeviceType.Equals("x.com.st.d.monitor"))
                {
                    layout_1_2_1.Add(MakeActionText("ic_device_tv.json", SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_SCREEN_SOUND_MODES_ADJUSTED_FOR_GAMING_AMBILIGHT, "CC_Point180"));
                    forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_SCREEN_SOUND_MODES_ADJUSTED_FOR_GAMING_AMBILIGHT + " ";
                }
                else
                {
                    layout_1_2_1.Add(MakeActionText("ic_device_general_display.json", SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_SCREEN_SOUND_MODES_ADJUSTED_FOR_GAMING_AMBILIGHT, "CC_Point180"));
                    forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_SCREEN_SOUND_MODES_ADJUSTED_FOR_GAMING_AMBILIGHT + " ";
                }
                if (!Extensions.IsNullOrEmpty(lights))
                {
                    layout_1_2_1.Add(MakeActionText("ic_device_light_bulb.json", SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_LIGHTS_WILL_BE_SET_TO_50_BRIGHTNESS, "CC_Point180"));
                    forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_LIGHTS_WILL_BE_SET_TO_50_BRIGHTNESS + " ";
                }

                if (!Extensions.IsNullOrEmpty(blinds))
                {
                    layout_1_2_1.Add(MakeActionText("ic_device_shade.json", SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_BLINDS_WILL_BE_CLOSED, "CC_Point180"));
                    forTTS += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_BLINDS_WILL_BE_CLOSED + " ";
                }
            }
        }

        /// <summary>
        /// Speaks the title, description, action texts and activation text in one call, separated
        /// by spaces. A null middleBoxString appears only as an empty log line.
        /// </summary>
        private void ReadTtsThisPage(string middleBoxString)
        {
            Logger.Info(middleBoxString ?? "");
            MimeVex.ExtraService.TtsService.Instance.Play(title.Text + " " + description.Text + " " + middleBoxString + " " + willBeActivated.Text);
        }

        /// <summary>
        /// An empty imageUrl makes a heading row, with title size, left padding 7 and no icon.
        /// Otherwise the row gets an animated icon from the device icon folder, played once between
        /// the activate start and end markers, before the text.
        /// </summary>
        private Layout MakeActionText(string imageUrl, string text, string colorChip)
        {
            Layout layout = new Layout(LayoutTypes.Relative);
            // The width policy follows the current orientation and is reset by
            // CheckAndApplyCorrectStyleForRotation when the window is resized.
            layout.LayoutParam.WidthResizePolicy = (currentOrientation.Equals(Window.WindowOrientation.Landscape)) ? ResizePolicyTypes.Fixed : ResizePolicyTypes.FillToParent;
            if (imageUrl.IsNullOrEmpty())
            {
                layout.UnitSize = SceneRecommendation.ActionTitleLayoutSize;
                layout.LayoutParam.Padding.Left = 7;
            }
            else
            {
                layout.UnitSize = SceneRecommendation.ActionTextLayoutSize;
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                layout.LayoutParam.ItemGap = 2;
                var icon = new FrameImageBox()
                {
                    UnitSize = SceneRecommendation.ActionIconSize,
                    JsonFilePath = GlobalImageResourceManager.GetImageResourcePath("/deviceicon/" + imageUrl),
                    LoopCount = 1,
                    BorderColor = Color.Red,
                    BorderWidth = border,
                };
                icon.SetMinandMaxFrameByMarker("activate:start", "activate:end", false);
                icon.Play();
                layout.Add(icon);

                layout.UpdateLayout();
            }
            TextBox box = new TextBox(Constant.Style.StyleTextBoxSingleLine1)
            {
                UnitSize = SceneRecommendation.ActionTextSize,
                MaximumUnitSize = SceneRecommendation.ActionTextSizeMaximum,
                Text = text,
                TextWeight = Constant.FontAttribute.QuavilorOneUI400,
                OverflowOption = TextBox.TextOverflowOption.AutoScrollMarquee,
                PointSize = Constant.T28,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
            };
            box.ThemeColor[Constant.ThemeColor.TextColor].ColorChip = colorChip;
            box.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapChildren;
            // Auto-scroll is enabled only for long texts in portrait. A 55-character line scrolls
            // in portrait but not in landscape, and a 40-character line never does.
            if (text.Length > 40 && currentOrientation.Equals(Window.WindowOrientation.Portrait))
            {
                box.EnableAutoScroll = true;
            }
            layout.Add(box);
            layout.UpdateLayout();
            return layout;
        }
    }
}
