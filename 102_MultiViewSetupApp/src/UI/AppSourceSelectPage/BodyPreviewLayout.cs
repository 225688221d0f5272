/*
 * Shows a small preview of the selected multi-view composition, marking each screen as already
 * chosen, currently being chosen, or still open. CreateUI takes the preview from the layout
 * selected in the MMO context, and ChangePreviewLayout swaps it for a fresh one. Page-context
 * events redraw the screen states: a context change redraws every screen up to the maximum, while
 * a forward step finish or a composition change refreshes only the last screen. Rotation events
 * change the height. Initialize registers every handler, and Dispose removes them before disposing
 * the preview.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    /// <summary>
    /// BodyPreviewLayout class.
    /// </summary>
    internal class BodyPreviewLayout : Layout
    {
        /// <summary>
        /// The file extension depends on the platform: .png when IsTizenLite is set, .svg
        /// otherwise.
        /// </summary>
        readonly string PREVIEW_ICON_MOBILE = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "multiview_img_preset_mobile" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
        /// <summary>
        /// Nine-patch background for normal contrast; CreateUI and UpdateHighContrast choose
        /// between this and the high-contrast image below.
        /// </summary>
        readonly string PREVIEW_LAYOUT_BG = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_preview_bg.9.png");
        readonly string PREVIEW_LAYOUT_BG_HIGHCONTRAST = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mmo/multiview_img_mmo_preview_bg_highcontrast.9.png");

        /// <summary>
        /// Preview for the current composition; it stays null until CreateUI runs and is replaced
        /// on each ChangePreviewLayout.
        /// </summary>
        LayoutTypeBase layout = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BodyPreviewLayout() : base(LayoutTypes.AbsoluteLayout)
        {
            Name = "BodyPreviewLayout";

            // Initialize runs first so sizes and subscriptions are in place before the preview is
            // added.
            Initialize();
            CreateUI();
        }

        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize()
        {
            FSLogger.Error($"Initialize()");

            // Width may shrink from 219 to 119 units, while the height starts at 43 and only
            // rotation changes it.
            UnitSize = new UnitSize(219, 43);
            MaximumUnitSize = new UnitSize(219, 43);
            MinimumUnitSize = new UnitSize(119, 43);

            LayoutParam.Align = Aligns.Center;
            // Applies the current orientation at once instead of waiting for the first rotation
            // event.
            UpdatePreviewLayout(Singleton<AutoRotationControl>.GetInstance().GetRotationState());
            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange +=
                OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished +=
                OnStepFinished;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnChangeComposition +=
                OnChangeComposition;

            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
        }

        private void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            UpdatePreviewLayout(CurrentStateSensorAPI);
        }

        /// <summary>
        /// Portrait gives a height of 66 units and every other state gives 43. The maximum is
        /// raised before the height grows and lowered only after it shrinks, so the height never
        /// exceeds the maximum in between.
        /// </summary>
        private void UpdatePreviewLayout(RotationState rotationState)
        {
            if (rotationState == RotationState.Portrait)
            {
                MaximumUnitSize = new UnitSize(219, 66);
                UnitSizeHeight = 66;
            }
            else
            {
                UnitSizeHeight = 43;
                MaximumUnitSize = new UnitSize(219, 43);
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// The singletons outlive this view, so handlers must be detached here or events would keep
        /// reaching a disposed layout.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange -=
                OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished -=
                OnStepFinished;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnChangeComposition -=
                OnChangeComposition;

            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;

            layout?.Dispose();

            base.Dispose(type);
        }

        private void CreateUI()
        {
            // Fetched on each call, so a rebuild reflects whichever composition is selected now.
            layout = Singleton<MMOContext>.GetInstance().SelectedMMOLayout.GetPreviewLayout();
            layout.SetRootBackgroundImage(Singleton<Controls.AccessibilityManager>.GetInstance().IsHighContrast() ? PREVIEW_LAYOUT_BG_HIGHCONTRAST : PREVIEW_LAYOUT_BG);

            Add(layout);

            // Resets to the starting state: SCREEN1 is current with no icon and SCREEN2 to SCREEN5
            // are not selected.
            layout.SetCurrent(MVScreenPosition.SCREEN1, "");
            layout.SetNotSelected(MVScreenPosition.SCREEN2);
            layout.SetNotSelected(MVScreenPosition.SCREEN3);
            layout.SetNotSelected(MVScreenPosition.SCREEN4);
            layout.SetNotSelected(MVScreenPosition.SCREEN5);
        }

        /// <summary>
        /// The old preview is detached and disposed before a new one is built, so all screen states
        /// return to the initial state.
        /// </summary>
        internal void ChangePreviewLayout()
        {
            if (layout != null)
            {
                Remove(layout);
                layout.Dispose();
            }

            CreateUI();
        }

        /// <summary>
        /// Screens before currentScreen show as selected with their item's icon, currentScreen
        /// shows as current, and later screens show as not selected. For example, with current
        /// SCREEN2 and maximum SCREEN3: SCREEN1 is selected, SCREEN2 is current and SCREEN3 is not
        /// selected. Screens past the maximum are left unchanged, and a screen with no item gets an
        /// empty icon.
        /// </summary>
        private void UpdatePreviewLayout(MVScreenPosition currentScreen)
        {
            FSLogger.Error($"OnContextChange : {currentScreen} ");
            MVScreenPosition maxScreen = Singleton<AppSourceSelectPageContext>.GetInstance().GetMaxScreen();

            MVScreenPosition screen; //Iterative numbering variable
            // Relies on ++ stepping the enum through consecutive values up to maxScreen.
            for (screen = MVScreenPosition.SCREEN1; screen <= maxScreen; screen++)
            {
                ItemData item = Singleton<AppSourceSelectPageContext>.GetInstance().GetItemInScreen(screen);

                if (screen < currentScreen)
                {
                    layout.SetSelected(screen, item?.focused_icon ?? "");
                }
                else if (screen == currentScreen)
                {
                    layout.SetCurrent(screen, item?.focused_icon ?? "");
                }
                else
                {
                    layout.SetNotSelected(screen);
                }
            }

            UpdateLayout();
        }

        /// <summary>
        /// Marks only the highest screen as selected with its item's icon; the other screens keep
        /// their state.
        /// </summary>
        private void UpdateLastScreen()
        {
            MVScreenPosition maxScreen = Singleton<AppSourceSelectPageContext>.GetInstance().GetMaxScreen();

            ItemData item = Singleton<AppSourceSelectPageContext>.GetInstance().GetItemInScreen(maxScreen);

            layout.SetSelected(maxScreen, item?.focused_icon);
        }

        /// <summary>
        /// Only the background is swapped; the screen states are kept.
        /// </summary>
        internal void UpdateHighContrast(bool isHighContrast)
        {
            layout.SetRootBackgroundImage(isHighContrast ? PREVIEW_LAYOUT_BG_HIGHCONTRAST : PREVIEW_LAYOUT_BG);
        }

        /// <summary>
        /// Stepping back leaves the preview as it is; only a forward finish fills in the last
        /// screen.
        /// </summary>
        private void OnStepFinished(bool goNext)
        {
            FSLogger.Error($"OnStepFinished Next : {goNext}");
            if(goNext)
            {
                UpdateLastScreen();
            }
        }

        private void OnContextChanged(MVScreenPosition screen, ItemListType listType)
        {
            FSLogger.Error($"OnContextChanged  {screen} {listType}" );
            UpdatePreviewLayout(screen);
        }

        private void OnChangeComposition()
        {
            FSLogger.Error($"OnChangeComposition" );
            UpdateLastScreen();
        }
    }
}
