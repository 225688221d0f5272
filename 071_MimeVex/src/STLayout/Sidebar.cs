/*
 * Builds and drives a collapsible side panel for a device screen. It has a narrow closed strip of
 * icons and a wider opened panel with three view-switch buttons (3D, 2D, list), a filter dropdown
 * and an edit-map command. The constructor calls Init, which builds both layouts inside bgLayout,
 * creates the open and close animations and obtains the map manager; nothing is visible until Show
 * attaches bgLayout to the base layout. The host supplies the ShowMap3D, ShowMap2D, ShowDeviceList
 * and MoveFocus callbacks. View-button presses call them and record the result in
 * selectedComponentType, which ToggleIcons reads to show or hide the map-only entries. Filter
 * picks are forwarded to the map manager, and moving focus up or out to the right collapses the
 * panel through Shrink.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MimeVex.ExtraService;
using MimeVex.Scene3DMap;
using MimeVex.STComponent.Popups;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.Style;
using MimeVex.Utility;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.STMapModel;
using RendaVan.STMapModel.Communication;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Container = Tizen.NUI.Container;
using ResourceTextRes = SmartThingsAppResources.TextResources;
using View = Tizen.NUI.BaseComponents.View;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STLayout
{
    /// <summary>
    /// Open and closed states are two overlapping sibling layouts that live for the object's whole
    /// life; switching between them only animates opacity and position and never adds or removes
    /// views.
    /// </summary>
    public class SideBar : IDisposable
    {
        /// <summary>
        /// 런타임에 color.a를 변경할수 있는 것은 아주 편리한 기능이나 이 기능을 사용하는 빈도는 많지 않으며 실수로 alpha 값을 변경할 경우 복구에 사용하는 것이 이것밖에 없으므로
        /// 주석이 아닌 일반 상수로 값을 추가해본다.
        /// </summary>
        private float onlyForDev = 0;

        /// <summary>
        /// Host callback run when the 3D button executes. Returning true commits the switch:
        /// selectedComponentType becomes Map3D and the closed-strip icon changes. Returning false
        /// keeps the previous selection. It must be assigned before any view button can fire,
        /// because Execute invokes it directly.
        /// </summary>
        public Func<bool> ShowMap3D;

        /// <summary>
        /// Same contract as ShowMap3D, for the 2D button and DeviceComponentType.Map2D.
        /// </summary>
        public Func<bool> ShowMap2D;
        /// <summary>
        /// Same contract as ShowMap3D, for the list button and DeviceComponentType.DeviceList; a
        /// committed list view hides the map-only entries through ToggleIcons.
        /// </summary>
        public Func<bool> ShowDeviceList;

        /// <summary>
        /// Host callback that takes focus after the panel has shrunk on a right key (left in
        /// right-to-left cultures); it must be set before that key path can run.
        /// </summary>
        public Action MoveFocus;

        private readonly TizenSynchronizationContext context;
        /// <summary>
        /// Released by Dispose(true); in this class only the map manager is added to it.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        private Layout baseLayout;
        private Layout bgLayout;

        /// <summary>
        /// Closed strip: view icon, divider, filter icon and edit icon stacked vertically; its
        /// children are faded as a group through closedLayout's own opacity.
        /// </summary>
        private Layout closedLayout;
        /// <summary>
        /// Opened panel; created with opacity 0, so it becomes visible only through the open
        /// animation.
        /// </summary>
        private Layout openedLayout;

        private Divider openedDivider;
        private Layout viewButtonLayout;
        private Layout commandButtonLayout;
        private ImageBox closedVIewButton;
        private Divider closedDivider;
        private ImageBox closedFilterButton;
        private ImageBox closedEditMapButton;

        private ButtonBasicIcon button3D;
        private ButtonBasicIcon button2D;
        private ButtonBasicIcon buttonList;

        private TextTileSingleLine filterButton;
        private TextTileSingleLine editMapButton;
        private ImageBox filterButtonImage;
        private ImageBox editMapButtonImage;
        private ListOption filterListOption;
        /// <summary>
        /// Kept in the same order as the rows handed to filterListOption, so a row index from the
        /// list events indexes this list directly.
        /// </summary>
        private List<FilterItem> filterItemList;
        /// <summary>
        /// Both animations are built once in InitAnimation and replayed by Expand and Shrink.
        /// </summary>
        private FluxAnimation openSidebarAnimation;
        private FluxAnimation closeSidebarAnimation;

        /// <summary>
        /// Current view type. It decides which view button is marked selected, whether the map-only
        /// entries show, which button GetCurrentFocusableView returns and whether a right key
        /// checks for a focusable device first.
        /// </summary>
        public ZenlaLix.Enum.DeviceComponentType selectedComponentType;
        public LocationPermissionType CurrentLocationPermissionType { get; set; }
        public ButtonBasicIcon Button3D => button3D;
        public ButtonBasicIcon Button2D => button2D;

        private Scene3DMapManager scene3DMapManager;

        private bool isMapExist;

        /// <summary>
        /// The setter reruns ToggleIcons even when the value does not change. Map-only entries end
        /// up visible only when a map exists and the current view is not the device list.
        /// </summary>
        public bool IsMapExist
        {
            get => isMapExist;
            set
            {
                isMapExist = value;
                ToggleIcons();
            }
        }

        /// <summary>
        /// True from Expand until Shrink; the focus and closed-strip handlers read it so the open
        /// animation is not replayed while already open.
        /// </summary>
        private bool isOpened;
        public bool IsOpened => isOpened;
        /// <summary>
        /// Tracks whether bgLayout is attached to baseLayout. Init leaves it true, so the panel
        /// stays off screen until the first Show.
        /// </summary>
        private bool isHidden;

        private bool disposedValue;

        /// <summary>
        /// baseLayout has to be stored before Init runs, because Init calls
        /// baseLayout.UpdateLayout.
        /// </summary>
        public SideBar(Layout layout)
        {
            baseLayout = layout;
            Init();
        }

        /// <summary>
        /// Shows the divider, filter and edit entries of both states when a map exists, and
        /// otherwise delegates to HideMapRelatedButtons, so callers can invoke it without checking
        /// isMapExist.
        /// </summary>
        public void ShowMapRelatedButtons()
        {
            if (isMapExist)
            {
                closedDivider.Show();
                closedFilterButton.Show();
                openedDivider.Show();
                closedEditMapButton?.Show();
                editMapButton?.Show();
                filterButton.Show();
                return;
            }

            HideMapRelatedButtons();
        }

        /// <summary>
        /// Hides the same six entries that ShowMapRelatedButtons shows, in both the closed and
        /// opened states.
        /// </summary>
        public void HideMapRelatedButtons()
        {
            closedDivider.Hide();
            closedFilterButton.Hide();
            openedDivider.Hide();
            closedEditMapButton?.Hide();
            editMapButton?.Hide();
            filterButton.Hide();
        }

        private void Init()
        {
            // Both state layouts fill this absolute layout, so they overlap at the same place; the
            // padding insets them from the base layout's edges.
            bgLayout = new Layout(LayoutTypes.Absolute)
            {
                Name = "SideBarBGLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    ItemGap = 1,
                    Padding = {Left = 4, Top = 5, Right = 2, Bottom = 2},
                },
            };

            // bgLayout is not attached here; Show performs the first attach.
            isHidden = true;

            // InitAnimation has to run after InitClosed and InitOpened, because it targets the
            // views those two create.
            InitClosed();
            InitOpened();
            InitAnimation();

            // closedLayout is added second, so it comes after openedLayout in bgLayout's child
            // order.
            bgLayout.Add(openedLayout);
            bgLayout.Add(closedLayout);

            bgLayout.UpdateLayout();
            baseLayout.UpdateLayout();

            // Obtained after the views are built. Handlers that read IsMapFocusable or call the
            // filter methods depend on this field being set.
            scene3DMapManager = Scene3DMapManager.GetInstance(context);
            disposeBag.Add(scene3DMapManager);
        }

        /// <summary>
        /// Open: openedLayout fades in and moves to the origin. The three view buttons fade in with
        /// first timing values 0, 50 and 100, so they appear staggered. The closed view icon and
        /// divider fade out, and closedLayout (and with it the closed filter and edit icons) goes
        /// to 0 later. The tiles' main images fade in near the end. Close: openedLayout fades and
        /// shifts to x = -10, and the view buttons fade with growing second timing values 100, 300
        /// and 500. The closed layout and its view icon return to 1, and the tile images drop to 0,
        /// all with zero timing values.
        /// </summary>
        private void InitAnimation()
        {
            float opactiyTo = 1f;
            float opactiyFrom = 0f;

            openSidebarAnimation = new FluxAnimation(500);
            openSidebarAnimation.AnimateTo(openedLayout, "Opacity", opactiyTo, 0, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            openSidebarAnimation.AnimateTo(openedLayout, "Position", new Position(0, 0, 0), 0, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            openSidebarAnimation.AnimateTo(button3D, "Opacity", opactiyTo, 0, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            openSidebarAnimation.AnimateTo(button2D, "Opacity", opactiyTo, 50, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            openSidebarAnimation.AnimateTo(buttonList, "Opacity", opactiyTo, 100, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            openSidebarAnimation.AnimateTo(closedVIewButton, "Opacity", opactiyFrom, 0, 400, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            openSidebarAnimation.AnimateTo(closedDivider, "Opacity", opactiyFrom, 0, 400, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            openSidebarAnimation.AnimateTo(closedLayout, "Opacity", opactiyFrom, 500, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            openSidebarAnimation.AnimateTo(filterButtonImage, "Opacity", opactiyTo, 499, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            openSidebarAnimation.AnimateTo(editMapButtonImage, "Opacity", opactiyTo, 499, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));

            closeSidebarAnimation = new FluxAnimation(500);
            closeSidebarAnimation.AnimateTo(openedLayout, "Opacity", opactiyFrom, 0, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            closeSidebarAnimation.AnimateTo(closedDivider, "Opacity", opactiyTo, 0, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            closeSidebarAnimation.AnimateTo(openedLayout, "Position", new Position(-10, 0, 0), 0, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            closeSidebarAnimation.AnimateTo(button3D, "Opacity", opactiyFrom, 0, 100, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            closeSidebarAnimation.AnimateTo(button2D, "Opacity", opactiyFrom, 0, 300, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            closeSidebarAnimation.AnimateTo(buttonList, "Opacity", opactiyFrom, 0, 500, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            closeSidebarAnimation.AnimateTo(closedLayout, "Opacity", opactiyTo, 0, 0, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            closeSidebarAnimation.AnimateTo(closedVIewButton, "Opacity", opactiyTo, 0, 0, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            closeSidebarAnimation.AnimateTo(filterButtonImage, "Opacity", opactiyFrom, 0, 0, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
            closeSidebarAnimation.AnimateTo(editMapButtonImage, "Opacity", opactiyFrom, 0, 0, new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f)));
        }

        /// <summary>
        /// Builds the closed strip. The view icon reflects the persisted LastSelectedComponent,
        /// followed by a divider and the filter and edit icons.
        /// </summary>
        private void InitClosed()
        {
            closedLayout = new Layout(LayoutTypes.Vertical)
            {
                Name = "SideBarClosedLayout",
                BackgroundColor = new Color(0, 0, 1, onlyForDev),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    ItemGap = 1,
                    Padding = {Left = 3, Top = 4, Right = 0, Bottom = 0},
                }
            };

            // For example, "3D" gives the 3D icon and "2D" the 2D icon; any other value, including
            // "LIST" or an empty setting, gives the card icon.
            if (AppConfig.Instance.Data.LastSelectedComponent == "3D")
            {
                closedVIewButton = CreateImageBox(7, 9, "st_devicetab_menu_3D.svg");
            }
            else if (AppConfig.Instance.Data.LastSelectedComponent == "2D")
            {
                closedVIewButton = CreateImageBox(7, 9, "st_devicetab_menu_2D.svg");
            }
            else
            {
                closedVIewButton = CreateImageBox(7, 9, "st_devicetab_menu_card.svg");
            }

            closedVIewButton.ThemeColor["OverlayColor"].ColorChip = "CC_Point3100";
            // Activating the closed view icon, by key or by touch, opens the panel; the filter and
            // edit icons of the strip have no handlers here.
            closedVIewButton.Execute += OnExecuteEventAtClosed;
            closedVIewButton.TouchEvent += OnTouchClosedButton;
            
            closedDivider = new Divider("I_DividerH_Center")
            {
                UnitSize = new UnitSize(7, 5)
            };

            closedFilterButton = CreateImageBox(7, 9, "st_devicetab_menu_filter.svg");
            closedEditMapButton = CreateImageBox(7, 9, "st_devicetab_menu_edit.svg");

            closedLayout.Add(closedVIewButton);
            closedLayout.Add(closedDivider);
            closedLayout.Add(closedFilterButton);
            closedLayout.Add(closedEditMapButton);
            closedLayout.UpdateLayout();
        }

        /// <summary>
        /// Builds the opened panel. A shadow border sits on top. Below it is a body with a
        /// horizontal row of view buttons (3D, 2D and list, separated by vertical dividers), a
        /// divider, and a vertical command column holding the filter tile, the edit tile and, added
        /// later by SetFilterListOption, the filter dropdown.
        /// </summary>
        private void InitOpened()
        {
            openedLayout = new Layout(LayoutTypes.Vertical)
            {
                Name = "SideBarOpenedLayout",
                BackgroundColor = new Color(0.04f, 0.15f, 0.22f, 0.95f),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    ItemGap = 0,
                    Padding = {Left = 0, Top = 0, Right = 0, Bottom = 0},
                },
                Opacity = 0,
                ThemeBackgroundColorChip = "CC_SmartThings_menuBG",
            };

            var border = new Divider("I_DividerH_Shadow")
            {
                UnitSize = new UnitSize(40, 1),
            };

            border.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            border.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            openedLayout.Add(border);

            var bodyLayout = new Layout(LayoutTypes.Vertical)
            {
                Name = "openedBodyLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    ItemGap = 1,
                    Padding = {Left = 2, Top = 3, Right = 0, Bottom = 0},
                }
            };

            viewButtonLayout = new Layout(LayoutTypes.Horizontal)
            {
                Name = "ButtonLayout",
                UnitSize = new UnitSize(35, 9),
                BackgroundColor = new Color(0, 1, 1, onlyForDev),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.Fixed,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                    Align = Aligns.Center,
                    ItemGap = 1,
                    Padding = {Left = 0, Top = 0, Right = 0, Bottom = 0},
                },
            };

            commandButtonLayout = new Layout(LayoutTypes.Vertical)
            {
                Name = "commandButtonLayout",
                UnitSize = new UnitSize(32, 30),
                BackgroundColor = new Color(0, 1, 1, onlyForDev),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.Fixed,
                    HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                    Align = Aligns.VCenter,
                    ItemGap = 1,
                    Padding = {Left = 0, Top = 0, Right = 0, Bottom = 0},
                },
            };

            // Icon buttons are 9x9 units with a 7x7 icon; RemoveBackground strips their plate
            // stroke and shadows.
            button3D = CreateIconButton("3D Button", 9, "st_devicetab_menu_3D.svg");
            RemoveBackground(button3D);

            var tooltip3d = CreateToolTip(ResourceTextRes.Resources.TV_SID_ST_CCNOV_3D_VIEW);
            // In right-to-left cultures the 3D tooltip arrow points left instead of right; the 2D
            // and list tooltips always use Bottom.
            if (CultureInfo.CurrentCulture.TextInfo.IsRightToLeft)
            {
                button3D.AttachTooltip(tooltip3d, Tooltip.ArrowImagePosition.Left);
            }
            else
            {
                button3D.AttachTooltip(tooltip3d, Tooltip.ArrowImagePosition.Right);
            }

            // Each view button gets two FocusGained handlers: this one speaks the tooltip name,
            // and OnButtonFocusGained opens the panel if it is closed.
            button3D.FocusGained += OnTtsPlay;

            button2D = CreateIconButton("2D Button", 9, "st_devicetab_menu_2D.svg");
            RemoveBackground(button2D);
            var tooltip2d = CreateToolTip(ResourceTextRes.Resources.TV_SID_ST_CCNOV_2D_VIEW);
            button2D.AttachTooltip(tooltip2d, Tooltip.ArrowImagePosition.Bottom);
            button2D.FocusGained += OnTtsPlay;

            buttonList = CreateIconButton("Device List Button", 9, "st_devicetab_menu_card.svg");
            RemoveBackground(buttonList);
            var tooltipCard = CreateToolTip(ResourceTextRes.Resources.TV_SID_ST_CCNOV_CARD_VIEW);
            buttonList.AttachTooltip(tooltipCard, Tooltip.ArrowImagePosition.Bottom);
            buttonList.FocusGained += OnTtsPlay;

            viewButtonLayout.Add(button3D);
            viewButtonLayout.Add(CreateDivider("I_DividerV", 1, 4));
            viewButtonLayout.Add(button2D);
            viewButtonLayout.Add(CreateDivider("I_DividerV", 1, 4));
            viewButtonLayout.Add(buttonList);

            // Both StateChangedEvent and Execute route to Execute(sender). The state-change path
            // is blocked while the map is not focusable; the Execute path is not.
            button3D.StateChangedEvent += OnButtonStateChangedEvent;
            button2D.StateChangedEvent += OnButtonStateChangedEvent;
            buttonList.StateChangedEvent += OnButtonStateChangedEvent;

            button3D.Execute += OnExecuteEvent;
            button2D.Execute += OnExecuteEvent;
            buttonList.Execute += OnExecuteEvent;

            button3D.FocusGained += OnButtonFocusGained;
            button2D.FocusGained += OnButtonFocusGained;
            buttonList.FocusGained += OnButtonFocusGained;

            button3D.FocusLost += OnButtonFocusLost;
            button2D.FocusLost += OnButtonFocusLost;
            buttonList.FocusLost += OnButtonFocusLost;

            openedDivider = CreateDivider("I_DividerH_Center", 32, 5);

            // The filter tile starts with the first filter item's text, which matches the
            // dropdown's initial SelectItemIndex of 0.
            filterButton = CreateTextTile("Filter", ResourceTextRes.Resources.TV_SID_DEVICEGRAPH_CAJAN_ALL_DEVICES, "st_devicetab_menu_filter.svg");
            filterButton.ComponentAreaUnitSize = new UnitSize(5, 5);

            // The dropdown arrow goes into the tile's component area; in right-to-left cultures it
            // is shifted 2 units along x.
            var arrowImage = CreateImageBox(2, 5, "st_devicetab_filter_dropdown_arrow.svg");
            arrowImage.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
            if (CultureInfo.CurrentCulture.TextInfo.IsRightToLeft)
            {
                arrowImage.UnitPositionX = 2;
            }

            filterButton.ComponentAreaContent = arrowImage;

            // Kept so the animations can fade the tile's main image separately from the tile.
            filterButtonImage = filterButton.GetElement("MainImage") as ImageBox;
            // Pressing up from the filter tile moves focus to the 3D button.
            filterButton.UpFocusableView = button3D;
            filterButton.FocusGained += OnTtsPlay;

            filterButton.FocusGained += OnFilterFocusGained;
            filterButton.FocusLost += OnFilterFocusLost;

            editMapButton = CreateTextTile("Edit Map", ResourceTextRes.Resources.TV_SID_ST_CBAUG_EDIT_MAP, "st_devicetab_menu_edit.svg");

            editMapButtonImage = editMapButton.GetElement("MainImage") as ImageBox;
            editMapButton.FocusGained += OnTtsPlay;

            // Up from any view button may collapse the panel. Right (left in right-to-left
            // cultures) from the list button, filter tile or edit tile leaves the panel. Return on
            // the edit tile opens the edit flow.
            button3D.KeyEvent += FocusOutToUpKeyEvent;
            button2D.KeyEvent += FocusOutToUpKeyEvent;
            buttonList.KeyEvent += FocusOutToUpKeyEvent;

            buttonList.KeyEvent += FocusOutToRightKeyEvent;
            filterButton.KeyEvent += FocusOutToRightKeyEvent;
            editMapButton.KeyEvent += FocusOutToRightKeyEvent;

            editMapButton.KeyEvent += SelectKeyEvent;
            editMapButton.Execute += EditMapButton_Execute;

            commandButtonLayout.Add(filterButton);
            commandButtonLayout.Add(editMapButton);

            bodyLayout.Add(viewButtonLayout);
            bodyLayout.Add(openedDivider);
            bodyLayout.Add(commandButtonLayout);

            openedLayout.Add(bodyLayout);
            openedLayout.UpdateLayout();

            // Must come last, because the dropdown is added to commandButtonLayout and wires
            // handlers onto filterButton.
            SetFilterListOption();
        }

        /// <summary>
        /// Builds the filter dropdown from four items, each pairing an icon, a label and the action
        /// run when it is picked. The dropdown sits in the command column, 9 units down and at x =
        /// 5 (or -18 in right-to-left cultures), raised above its siblings and hidden until
        /// FilterButtonAction shows it.
        /// </summary>
        private void SetFilterListOption()
        {
            Logger.Start();
            filterListOption = new ListOption("P_ListOption_02")
            {
                Name = "Filter Option List",
                UnitSize = SideBarOptionList.OptionListSize,
                ItemHeight = SideBarOptionList.OptionListItemHeight,
                MaxWrapItemNum = 5,
                ItemDividerEnabled = true,
                Focusable = true,
                Padding = new Extents(2, 0, 1, 2),
                DefaultSelectMotionEnabled = true,
            };

            // Row order here defines the indexes used by the list events: 0 all devices, 1
            // favorites, 2 energy, 3 lights.
            filterItemList = new List<FilterItem>()
            {
                new FilterItem("st_devicetab_filter_appliances.svg", ResourceTextRes.Resources.TV_SID_DEVICEGRAPH_CAJAN_ALL_DEVICES, SetFilterAllDevices),
                new FilterItem("st_devicetab_filter_favorites.svg", ResourceTextRes.Resources.COM_SID_FAVORITES, SetFilterFavorites),
                new FilterItem("st_devicetab_filter_energy.svg", ResourceTextRes.Resources.DREAM_SAC_TAB_ENERGY, SetFilterEnergy),
                new FilterItem("st_devicetab_filter_lighting.svg", ResourceTextRes.Resources.TV_SID_HOTEL_LIGHTS, SetFilterLights),
            };

            // Each item's image name is resolved to a full path with GlobalImageResourceManager;
            // every row uses the same overlay preset.
            var itemDatas = filterItemList.Select((item) =>
            {
                return new ListOption.ItemData
                {
                    MainImageURL = Utility.GlobalImageResourceManager.GetImageResourcePath(item.ResourceUrl),
                    ThemeOverlayColorPreset = "CP_Info1100",
                    MainText = item.MainText,
                };
            }).ToList();

            filterListOption.AddData(itemDatas);
            filterListOption.SelectItemIndex = 0;

            if (CultureInfo.CurrentCulture.TextInfo.IsRightToLeft)
            {
                filterListOption.UnitPositionX = -18;
            }
            else
            {
                filterListOption.UnitPositionX = 5;
            }

            filterListOption.UnitPositionY = 9;

            commandButtonLayout.Add(filterListOption);

            filterButton.KeyEvent += FilterButton_KeyEvent;
            filterButton.Execute += FilterButton_Execute;

            filterListOption.KeyEvent += FilterListOption_KeyEvent;
            filterListOption.ItemClickEvent += FilterListOption_ItemClickEvent;
            filterListOption.ListEvent += FilterListOption_ListEvent;

            // Raised to the top so that, once shown, it draws over the edit tile below it; it
            // starts hidden.
            filterListOption.RaiseToTop();
            filterListOption.Hide();

            commandButtonLayout.UpdateLayout();
        }

        /// <summary>
        /// param holds four indexes: current, previous, first visible and last visible. When the
        /// last visible index is -1, the previous index is used instead. On ItemFocusGained it
        /// speaks a 1-based position and the item's label, e.g. index 2 is spoken as "3" followed
        /// by the energy label.
        /// </summary>
        private void FilterListOption_ListEvent(object sender, ListBase.ListEventArgs e)
        {
            Logger.Start();

            var param = e.param;
            var currentItemIndex = param[0];
            var previousItemIndex = param[1];
            var firstVisibleItemIndex = param[2];
            var lastVisibleItemIndex = param[3];

            if (lastVisibleItemIndex == -1)
            {
                lastVisibleItemIndex = previousItemIndex;
            }

            Logger.Info($"Event Type [{e.EventType}], current Item[{lastVisibleItemIndex}], prev Item [{previousItemIndex}]");

            if (e.EventType == ListBase.ListEventType.ItemFocusGained)
            {
                TtsService.Instance.Play($"{lastVisibleItemIndex + 1} {filterItemList[lastVisibleItemIndex].MainText}");
            }
        }

        /// <summary>
        /// Applies a picked filter. The row becomes selected, the tile's text and icon and the
        /// closed strip's filter icon take the item's values, and the item's action runs. The list
        /// then hides and focus returns to the filter tile. Example: index 1 shows the favorites
        /// label and icon and calls SetFilterFavorites.
        /// </summary>
        private void FilterListOption_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Info($"Selected [{e.ItemIndex}] [{filterItemList[e.ItemIndex].MainText}]");
            filterListOption.SelectItemIndex = e.ItemIndex;

            filterButton.MainText = filterItemList[e.ItemIndex].MainText;
            filterButton.MainImageResourceURL = Utility.GlobalImageResourceManager.GetImageResourcePath(filterItemList[e.ItemIndex].ResourceUrl);

            closedFilterButton.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath(filterItemList[e.ItemIndex].ResourceUrl);

            filterItemList[e.ItemIndex].Action();

            filterListOption.Hide();
            FocusManager.Instance.SetCurrentFocusView(filterButton);
        }

        /// <summary>
        /// The four filter methods each forward to the matching Scene3DMapManager call; they run
        /// only through FilterItem.Action.
        /// </summary>
        private void SetFilterAllDevices()
        {
            Logger.Start();
            scene3DMapManager.SetFilterAllDevices();
        }

        private void SetFilterFavorites()
        {
            Logger.Start();
            scene3DMapManager.SetFilterFavorites();
        }

        private void SetFilterEnergy()
        {
            Logger.Start();
            scene3DMapManager.SetFilterEnergy();
        }

        private void SetFilterLights()
        {
            Logger.Start();
            scene3DMapManager.SetFilterLights();
        }

        /// <summary>
        /// On key down, the arrow keys and Return return true, so they are reported as handled.
        /// Back hides the list and puts focus back on the filter tile. Key-up events and all other
        /// keys return false.
        /// </summary>
        private bool FilterListOption_KeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            var keyState = e.Key.State;
            var command = e.Key.KeyPressedName.GetKeyCommand();

            if (keyState == Key.StateType.Down)
            {
                if (command == KeyCommand.Up || command == KeyCommand.Down ||
                    command == KeyCommand.Left || command == KeyCommand.Right ||
                    command == KeyCommand.Return)
                {
                    return true;
                }

                if (command == KeyCommand.Back)
                {
                    filterListOption.Hide();
                    FocusManager.Instance.SetCurrentFocusView(filterButton);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Return on key down opens the dropdown, the same as FilterButton_Execute; other keys are
        /// left unhandled.
        /// </summary>
        private bool FilterButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            var keyState = e.Key.State;
            var command = e.Key.KeyPressedName.GetKeyCommand();

            if (keyState == Key.StateType.Down && command == KeyCommand.Return)
            {
                FilterButtonAction();
                return true;
            }

            return false;
        }

        private void FilterButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            FilterButtonAction();
        }

        /// <summary>
        /// Raises the list, moves focus to the currently selected row and then shows and lays it
        /// out, so reopening lands on the last applied filter.
        /// </summary>
        private void FilterButtonAction()
        {
            filterListOption.RaiseToTop();
            filterListOption.SetFocusTo(filterListOption.SelectItemIndex);
            filterListOption.Show();
            filterListOption.UpdateLayout();
        }

        /// <summary>
        /// Return on key down in the edit tile starts the edit flow, the same as
        /// EditMapButton_Execute.
        /// </summary>
        private bool SelectKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            var keyState = e.Key.State;
            var command = e.Key.KeyPressedName.GetKeyCommand();

            if (keyState == Key.StateType.Down && command == KeyCommand.Return)
            {
                EditMapButtonAction();
                return true;
            }

            return false;
        }

        private void EditMapButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            EditMapButtonAction();
        }

        /// <summary>
        /// Runs its checks in order and stops at the first that fails. No SSO login shows a sign-in
        /// error popup. A Collaborator or TokenDeleted permission on the current location shows a
        /// control-only popup. A TV not registered as a thing shows a QR popup. Only after all
        /// three pass does it push a map notification and open EditMapPopup. Every popup is
        /// anchored to the view focused at that moment.
        /// </summary>
        private void EditMapButtonAction()
        {
            if (!CommonUtility.IsSSOLogin())
            {
                var errorPopup = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.SignIn, string.Empty, string.Empty);
                errorPopup.Activate();
                Logger.Error("SSO is not logged in");
                return;
            }

            var curLocation = SmartThingsViewModel.GetInstance(false).CurrentSelectedLocation;
            Logger.Info($"currentSelectedLocationItem.LocationId {curLocation.LocationId} - Name:{curLocation.Name}, Permission:{curLocation.PermissionType}");

            if (curLocation.PermissionType == LocationPermissionType.Collaborator || curLocation.PermissionType == LocationPermissionType.TokenDeleted)
            {
                var errorPopup = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.ControlOnlyPermission, string.Empty, string.Empty);
                errorPopup.Activate();
                return;
            }

            if (!ThingRegistrationViewModel.IsTVRegisteredAsThing())
            {
                var qrPopup = new QRPopup(FocusManager.Instance.GetCurrentFocusView());
                Logger.Info("TV is not registered as thing.");
                qrPopup.Activate();
                return;
            }

            MapCommunication.GetInstance().PushNotify();

            var editMapPopup = new EditMapPopup(FocusManager.Instance.GetCurrentFocusView());

            editMapPopup.Activate();
        }

        /// <summary>
        /// Mirrors the direction in right-to-left cultures, so Left acts as Right there. While the
        /// map is not focusable the key is left unhandled. In a map view, if no device can take
        /// focus downward from the current view and a map exists, the key is consumed and focus
        /// stays in the panel. Otherwise the panel shrinks and the host's MoveFocus takes over.
        /// </summary>
        private bool FocusOutToRightKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            var keyState = e.Key.State;
            var command = e.Key.KeyPressedName.GetKeyCommand();

            if (keyState == Key.StateType.Down)
            {
                bool isRtl = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;

                if ((!isRtl && command == KeyCommand.Right) || (isRtl && command == KeyCommand.Left))
                {
                    if (!scene3DMapManager.IsMapFocusable)
                    {
                        Logger.Error($"Map is transitioning...Block to move focus from Sidebar to Map layout !! IsMapFocusable : {scene3DMapManager.IsMapFocusable}");
                        return false;
                    }

                    if (selectedComponentType == DeviceComponentType.Map3D || selectedComponentType == DeviceComponentType.Map2D)
                    {
                        Logger.Info($"IsMapFocusable : {scene3DMapManager.IsMapFocusable}");

                        var currentFocusedView = FocusManager.Instance.GetCurrentFocusView();
                        var targetView = Scene3DFocusAlgorithm.Instance.GetNextFocusableDevice(currentFocusedView, View.FocusDirection.Down, true, false);

                        if (targetView == null && isMapExist)
                        {
                            Logger.Info("There is no device to get focus.");
                            return true;
                        }
                    }

                    Shrink();
                    MoveFocus();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Always returns false, so default focus movement still handles Up. While the map is not
        /// focusable, each view button's up neighbour is set to itself, which keeps focus in place.
        /// Otherwise the neighbours are cleared to null so the default target applies, and the
        /// panel shrinks.
        /// </summary>
        private bool FocusOutToUpKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            var keyState = e.Key.State;
            var command = e.Key.KeyPressedName.GetKeyCommand();

            if (keyState == Key.StateType.Down && command == KeyCommand.Up)
            {
                if (!scene3DMapManager.IsMapFocusable)
                {
                    Logger.Error($"Map is transitioning...Block to move focus from Sidebar to Tab layout !! IsMapFocusable : {scene3DMapManager.IsMapFocusable}");

                    button3D.UpFocusableView = button3D;
                    button2D.UpFocusableView = button2D;
                    buttonList.UpFocusableView = buttonList;

                    return false;
                }

                Logger.Info($"IsMapFocusable : {scene3DMapManager.IsMapFocusable}");
                button3D.UpFocusableView = null;
                button2D.UpFocusableView = null;
                buttonList.UpFocusableView = null;

                Shrink();
            }

            return false;
        }

        private void OnButtonFocusLost(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Focusing any view button, for example by key navigation from outside, opens a closed
        /// panel.
        /// </summary>
        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            if (!isOpened)
            {
                Expand();
            }
        }

        /// <summary>
        /// Ignores state changes while the map manager reports the map as not focusable.
        /// </summary>
        private void OnButtonStateChangedEvent(object sender, ButtonBase.StateChangedArgs e)
        {
            if (!scene3DMapManager.IsMapFocusable)
            {
                Logger.Error($"Map is transitioning...Block to click view buttons !! IsMapFocusable : {scene3DMapManager.IsMapFocusable}");
                return;
            }

            Execute(sender);
        }

        private void OnExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Start();
            Execute(sender);
        }

        /// <summary>
        /// Key activation on the closed view icon opens the panel only if it is closed.
        /// </summary>
        private void OnExecuteEventAtClosed(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Start();
            if (!isOpened)
            {
                Expand();
            }
        }

        /// <summary>
        /// Touch opens the panel without checking isOpened and returns true, which consumes the
        /// touch.
        /// </summary>
        private bool OnTouchClosedButton(object sender, View.TouchEventArgs e)
        {
            Logger.Start();
            Logger.Info($"{e}");
            Expand();

            return true;
        }

        /// <summary>
        /// Only a callback returning true changes selectedComponentType and the closed icon.
        /// OnSelectedButton and ToggleIcons run either way, so a refused switch puts the Selected
        /// marks back on the previous view.
        /// </summary>
        private void Execute(object sender)
        {
            Logger.Info($"sender:{sender}");

            if (sender == button3D)
            {
                Logger.Info("Show 3d");
                
                if (ShowMap3D())
                {
                    selectedComponentType = DeviceComponentType.Map3D;
                    closedVIewButton.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_devicetab_menu_3D.svg");
                }
            }
            else if (sender == button2D)
            {
                Logger.Info("Show 2d");
                if (ShowMap2D())
                {
                    selectedComponentType = DeviceComponentType.Map2D;
                    closedVIewButton.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_devicetab_menu_2D.svg");
                }
            }
            else if (sender == buttonList)
            {
                Logger.Info("Show list");
                if (ShowDeviceList())
                {
                    selectedComponentType = DeviceComponentType.DeviceList;
                    closedVIewButton.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_devicetab_menu_card.svg");
                }
            }

            OnSelectedButton();
            ToggleIcons();
        }

        /// <summary>
        /// Marks exactly the button matching selectedComponentType; any other type leaves all three
        /// unmarked.
        /// </summary>
        private void OnSelectedButton()
        {
            Logger.Start();
            button3D.Selected = selectedComponentType == DeviceComponentType.Map3D;
            button2D.Selected = selectedComponentType == DeviceComponentType.Map2D;
            buttonList.Selected = selectedComponentType == DeviceComponentType.DeviceList;
        }

        /// <summary>
        /// Has no guard of its own; callers check isOpened where a replay must be avoided.
        /// Selection marks are refreshed before the animation starts.
        /// </summary>
        public void Expand()
        {
            Logger.Start();

            isOpened = true;

            OnSelectedButton();
            baseLayout.UpdateLayout();

            openSidebarAnimation.Play();
        }

        /// <summary>
        /// Removes focus from the list button before playing the close animation.
        /// </summary>
        public void Shrink()
        {
            Logger.Start();
            isOpened = false;
            buttonList.KillFocus();

            baseLayout.UpdateLayout();

            closeSidebarAnimation.Play();
        }

        /// <summary>
        /// Idempotent; detaches bgLayout only when it is attached.
        /// </summary>
        public void Hide()
        {
            Logger.Info($"hidden:{isHidden}");
            if (!isHidden)
            {
                isHidden = true;

                baseLayout.Remove(bgLayout);

                baseLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Idempotent; attaches bgLayout only when it is detached.
        /// </summary>
        public void Show()
        {
            Logger.Info($"hidden:{isHidden}");
            if (isHidden)
            {
                isHidden = false;

                baseLayout.Add(bgLayout);
                baseLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Lets the host set the view type without going through the Show callbacks. Map-only
        /// entries are updated at once, while the Selected marks wait for the next Expand or
        /// Execute. Types other than the three views leave the closed icon unchanged.
        /// </summary>
        public void SetDeviceListClosedIcon(ZenlaLix.Enum.DeviceComponentType type)
        {
            selectedComponentType = type;
            ToggleIcons();

            switch (type)
            {
                case DeviceComponentType.Map3D:
                    closedVIewButton.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_devicetab_menu_3D.svg");
                    break;

                case DeviceComponentType.Map2D:
                    closedVIewButton.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_devicetab_menu_2D.svg");
                    break;

                case DeviceComponentType.DeviceList:
                    closedVIewButton.ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_devicetab_menu_card.svg");
                    break;
            }
        }

        /// <summary>
        /// Before RuntimeConfig reports ready, the persisted setting is mapped ("2D" to Map2D, "3D"
        /// to Map3D, "LIST" or anything else to DeviceList) and sent only to the map manager;
        /// afterwards selectedComponentType is sent. The returned button always follows
        /// selectedComponentType, and any type other than Map2D or DeviceList gives button3D.
        /// </summary>
        public View GetCurrentFocusableView()
        {
            if (!RuntimeConfig.Instance.IsReadyToProcess)
            {
                DeviceComponentType lastViewType;

                switch (AppConfig.Instance.Data.LastSelectedComponent)
                {
                    case "2D":
                        lastViewType = DeviceComponentType.Map2D;
                        break;
                    case "3D":
                        lastViewType = DeviceComponentType.Map3D;
                        break;
                    case "LIST":
                        lastViewType = DeviceComponentType.DeviceList;
                        break;
                    default:
                        lastViewType = DeviceComponentType.DeviceList;
                        break;
                }

                scene3DMapManager.SetCurrentSelectedViewType(lastViewType);
            }
            else
            {
                scene3DMapManager.SetCurrentSelectedViewType(selectedComponentType);
            }

            switch (selectedComponentType)
            {
                case DeviceComponentType.Map3D:
                default:
                    return button3D;
                case DeviceComponentType.Map2D:
                    return button2D;
                case DeviceComponentType.DeviceList:
                    return buttonList;
            }
        }

        /// <summary>
        /// Creates a focusable, transparent image box of the given unit size, scaled to fit, with
        /// the image name resolved to a full path.
        /// </summary>
        private ImageBox CreateImageBox(int width, int height, string url)
        {
            return new ImageBox("C_ImageBox_01")
            {
                UnitSize = new UnitSize(width, height),
                BackgroundColor = Color.Transparent,
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath(url),
                ScaleType = ImageBox.ScaleTypes.Scale,
                Focusable = true
            };
        }

        /// <summary>
        /// Square button of unitSize units with a 7x7 icon and a transparent background.
        /// </summary>
        private ButtonBasicIcon CreateIconButton(string name, int unitSize, string iconPath)
        {
            return new ButtonBasicIcon("C_ButtonBasicIcon_01", null)
            {
                Name = name,
                Focusable = true,
                UnitSize = new UnitSize(unitSize, unitSize),
                IconResourceURL = GlobalImageResourceManager.GetImageResourcePath(iconPath),
                IconSize = new UnitSize(7, 7),
                BackgroundColor = Color.Transparent,
            };
        }

        /// <summary>
        /// Creates a 32x9 single-line tile with its text aligned to the start. The tile's main
        /// image is resized to 7x7 and tinted only when that element is an ImageBox.
        /// </summary>
        private TextTileSingleLine CreateTextTile(string name, string mainText, string url)
        {
            var textTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                Name = name,
                MainText = mainText,
                MainImageResourceURL = GlobalImageResourceManager.GetImageResourcePath(url),
                InfoAreaAlignment = Aligns.Center,
                InfoAreaPadding = new Padding() { Left = 1, Right = 0, Top = 0, Bottom = 0 },
                MainTextHorizontalAlignment = HorizontalAlignment.Begin,
                UnitSize = new UnitSize(32, 9),
                SubText1Visibility = false,
                BackgroundColor = new Color(1, 0, 0.2f, onlyForDev)
            };

            var imageBox = textTile.GetElement("MainImage") as ImageBox;
            if (imageBox != null)
            {
                imageBox.UnitSize = new UnitSize(7, 7);
                imageBox.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
            }

            return textTile;
        }

        /// <summary>
        /// The tooltip's Name is its text; OnTtsPlay speaks ButtonTooltip.Name, so this text is
        /// also the button's spoken label.
        /// </summary>
        private Tooltip CreateToolTip(string text)
        {
            return new Tooltip("C_TooltipSingleLine_01", text)
            {
                Name = text,
            };
        }

        private Divider CreateDivider(string preset, int width, int height)
        {
            return new Divider(preset)
            {
                UnitSize = new UnitSize(width, height),
            };
        }

        /// <summary>
        /// Does nothing when the button has no Background element of type UIPlate.
        /// </summary>
        private void RemoveBackground(ButtonBasicIcon btn)
        {
            var uiPlate = btn.GetElement("Background") as UIPlate;
            if (uiPlate != null)
            {
                uiPlate.BackgroundStrokeColorVisible = false;
                uiPlate.Shadow1Enable = false;
                uiPlate.Shadow2Enable = false;
                uiPlate.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane200";
            }
        }

        /// <summary>
        /// Device list view hides the map-only entries. Any other view shows them if a map exists.
        /// Both layouts are then re-laid out.
        /// </summary>
        private void ToggleIcons()
        {
            if (selectedComponentType == DeviceComponentType.DeviceList)
            {
                HideMapRelatedButtons();
            }
            else
            {
                ShowMapRelatedButtons();
            }

            closedLayout.UpdateLayout();
            openedLayout.UpdateLayout();
        }

        /// <summary>
        /// Icon buttons speak their tooltip name and text tiles their main text; a null value is
        /// spoken as an empty string, and any other sender is ignored.
        /// </summary>
        private void OnTtsPlay(object sender, EventArgs e)
        {
            var ButtonBasicIcon = sender as ButtonBasicIcon;
            if (ButtonBasicIcon != null)
            {
                TtsService.Instance.Play(ButtonBasicIcon.ButtonTooltip.Name ?? "");
                return;
            }

            var TextTileSingleLine = sender as TextTileSingleLine;
            if (TextTileSingleLine != null)
            {
                TtsService.Instance.Play(TextTileSingleLine.MainText ?? "");
            }
        }

        /// <summary>
        /// Moves focus to the child named "ImageBox" inside the tile's component area, logging and
        /// stopping when the area or that child is missing.
        /// </summary>
        private void OnFilterFocusGained(object sender, EventArgs e)
        {
            var btn = sender as TextTileSingleLine;
            if (btn != null)
            {
                var area = btn.GetElement("ComponentArea");

                if (area == null)
                {
                    Logger.Info("Failed filterBtn.GetElement(\"ComponentArea\")");
                    return;
                }

                var imageBox = area.FindChildByName("ImageBox") as ImageBox;
                if (imageBox != null)
                {
                    imageBox.SetFocus();
                }
                else
                {
                    Logger.Info("Not ImageBox");
                }
            }
        }

        /// <summary>
        /// Looks up a child named "ImageBox" directly under the tile and removes its focus, logging
        /// when none is found.
        /// </summary>
        private void OnFilterFocusLost(object sender, EventArgs e)
        {
            var btn = sender as TextTileSingleLine;
            if (btn != null)
            {
                var imageBox = btn.FindChildByName("ImageBox") as ImageBox;
                if (imageBox != null)
                {
                    imageBox.KillFocus();
                }
                else
                {
                    Logger.Info("Not ImageBox");
                }
            }
        }

        /// <summary>
        /// Standard dispose pattern; after the first call, repeat calls do nothing because of
        /// disposedValue.
        /// </summary>
        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// One dropdown entry: an image name resolved later to a path, the label shown and spoken,
        /// and the action run when the entry is picked.
        /// </summary>
        private class FilterItem
        {
            public string ResourceUrl;
            public string MainText;
            public Action Action;
            public FilterItem(string resourceUrl, string mainText, Action action)
            {
                ResourceUrl = resourceUrl;
                MainText = mainText;
                Action = action;
            }
        }
    }
}
