/*
 * Runs the page where the user assigns an application or source to each screen of the multi-view
 * layout currently selected in MMOContext. OnInitialize builds the page once: it fills the NECK,
 * BODY and BUTTONS areas with a title box, a body layout and a button layout, then subscribes to
 * the page context, high-contrast and rotation events. Each OnShow shows the root, attaches the
 * key handler and re-reads the layout, resets the context and refreshes the title. OnHide detaches
 * the key handler again, and OnTerminate drops every subscription and disposes the children and
 * the page.
 */
using MultiViewSetupApp.Controls;
using MultiViewSetupApp.Utils;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    /// <summary>
    /// Select an Application & Source [Page]
    /// </summary>
    internal class AppSourceSelectPage : PageBase
    {
        private NeckTextBox neckTitleTextBox;
        private AppSourceSelectBodyLayout bodyLayout;
        private AppSourceSelectButtonLayout buttonLayout;
        /// <summary>
        /// Layout read from MMOContext in Initiallze and read again on every show; the title box is
        /// built from the value read at initialization.
        /// </summary>
        private MMOLayout currentLayout;

        /// <summary>
        /// The root stays hidden from construction until OnShow, so nothing is drawn before the
        /// first show.
        /// </summary>
        public AppSourceSelectPage(Layer layer) : base(layer, "StackUp1")
        {
            FSLogger.Error("AppSourceSelectPage");

            name = "AppSourceSelectPage";
            BackgroundEnabled = false;
            GetAreaLayout("RootLayout").Hide();
        }

        /// <summary>
        /// Handlers are removed from the singletons before disposal, because those singletons
        /// outlive the page and would otherwise call back into disposed layouts.
        /// </summary>
        private void Destroy()
        {
            FSLogger.Error("AppSourceSelectPage Destroy()");

            GetAreaLayout("RootLayout").KeyEvent -= OnKeyEvent;

            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished -= OnStepFinished;

            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged -= OnHighContrastChanged;

            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;

            // Children are disposed before the page itself.
            EraseUtil.DisposeAndErase(ref neckTitleTextBox);
            EraseUtil.DisposeAndErase(ref bodyLayout);
            EraseUtil.DisposeAndErase(ref buttonLayout);
            Dispose();
        }

        public override void OnInitialize()
        {
            FSLogger.Error($"OnInitialize() {isInitialized}");

            // Guards against a second build, which would add duplicate children and register every
            // event handler twice.
            if (!isInitialized)
            {
                Initiallze();
                isInitialized = true;
            }
        }

        public override void OnShow(bool needUpdateView)
        {
            FSLogger.Error("OnShow()");

            GetAreaLayout("RootLayout").Show();
            // Attached on every show and removed in OnHide, so keys are handled only while the
            // page is visible; without the matching removal, each show would add another handler.
            this.GetAreaLayout("RootLayout").KeyEvent += OnKeyEvent;

            UpdateData();
        }

        public override void OnHide()
        {
            FSLogger.Error("OnHide()");

            this.GetAreaLayout("RootLayout").KeyEvent -= OnKeyEvent;

            this.GetAreaLayout("RootLayout").Hide();
        }

        public override void OnTerminate()
        {
            FSLogger.Error("OnTerminate()");

            Destroy();
        }

        private void Initiallze()
        {
            FSLogger.Error("Initiallze()");

            // Must be read before CreateNeckLayout, which passes it to the title box.
            currentLayout = Singleton<MMOContext>.GetInstance().SelectedMMOLayout;

            Singleton<AppSourceSelectPageContext>.GetInstance().SetMaxScreen();

            // The custom color chip table is loaded from the app's resource directory before the
            // root's background chip name is assigned.
            ColorChipTable.Instance.UpdateColorChipTable(Tizen.Applications.Application.Current.DirectoryInfo.Resource + MMOConfig.CUSTOM_COLOR_CHIP_PATH);
            GetAreaLayout("RootLayout").ThemeBackgroundColorChip = "CC_MultiView_BG_1100";

            GetAreaLayout("RootLayout").Name = "AppSourceSelectPageRoot";

            // All three areas are created before Update and before the subscriptions below, so no
            // handler can run while bodyLayout is still null.
            CreateNeckLayout();
            CreateBodyLayout();
            CreateButtonsLayout();

            Update();

            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished += OnStepFinished;

            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged += OnHighContrastChanged;

            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
        }


        /// <summary>
        /// Any rotation change re-lays out the page; the new rotation state is not used.
        /// </summary>
        private void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            Update();
        }

        /* Neck title of the contents of a page area layout "NECK" */
        private void CreateNeckLayout()
        {
            FSLogger.Error("CreateNeckLayout()");

            /* Neck */
            GetAreaLayout("NECK").Name = "LayoutSelectNeck";
            GetAreaLayout("NECK").LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // Weighted against the BODY area's 729; the two weights add up to 1000.
            GetAreaLayout("NECK").LayoutParam.Weight = 271;
            GetAreaLayout("NECK").LayoutParam.ItemGap = 0;
            GetAreaLayout("NECK").LayoutParam.Align = Aligns.HCenter;
            GetAreaLayout("NECK").LayoutParam.Padding.Top = 14;

            neckTitleTextBox = new NeckTextBox(currentLayout);

            AddItem("NECK", neckTitleTextBox);
        }

        /* Body of the contents of a page area layout "CONTENTS" */
        private void CreateBodyLayout()
        {
            FSLogger.Error("CreateBodyLayout() Start");

            /* Body */
            GetAreaLayout("BODY").Name = "LayoutSelectBody";
            GetAreaLayout("BODY").LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            GetAreaLayout("BODY").LayoutParam.Weight = 729;
            GetAreaLayout("BODY").LayoutParam.ItemGap = 0;
            GetAreaLayout("BODY").LayoutParam.Align = Aligns.HCenter;

            bodyLayout = new AppSourceSelectBodyLayout();

            AddItem("BODY", bodyLayout);
        }

        /* Buttons of the contents of a page area layout "BOTTOM" */
        private void CreateButtonsLayout()
        {
            FSLogger.Error("CreateButtonsLayout() Start");

            GetAreaLayout("BUTTONS").Name = "LayoutSelectButton";
            // The buttons area has a fixed height of 17 units instead of a weighted share.
            GetAreaLayout("BUTTONS").UnitSizeHeight = 17;
            GetAreaLayout("BUTTONS").LayoutParam.HeightResizePolicy = ResizePolicyTypes.Exact;

            buttonLayout = new AppSourceSelectButtonLayout();

            AddItem("BUTTONS", buttonLayout);
        }

        /// <summary>
        /// Order matters here: the body is refreshed for the current layout, the context is reset,
        /// and only then is the title read, so it reflects the reset state.
        /// </summary>
        private void UpdateData()
        {
            FSLogger.Error("currentLayoutChanged!");

            /* To handle unexpected case when layout is changed while we are making multiview in singleview */
            currentLayout = Singleton<MMOContext>.GetInstance().SelectedMMOLayout;

            bodyLayout.UpdateMMOLayout();
            Update();

            Singleton<AppSourceSelectPageContext>.GetInstance().Reset();

            neckTitleTextBox.Text = Singleton<AppSourceSelectPageContext>.GetInstance().GetPageTitle();
        }

        private void OnHighContrastChanged(bool isHighContrast)
        {
            FSLogger.Error($"OnHighContrastChanged  {isHighContrast}");

            // Only the body layout reacts to high-contrast changes.
            bodyLayout.UpdateHighContrast(isHighContrast);
        }

        private void OnStepFinished(bool goNext)
        {
            // A false result returns to the layout selection page, and a true result does nothing
            // here.
            if (!goNext)
            {
                Singleton<PageControl>.GetInstance().GoLayoutSelectPage();
            }
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Error($"e.Key.KeyPressedName: + {e.Key.KeyPressedName} e.Key.State {e.Key.State}");

            // Only key-down events are acted on; key-up events fall through and return false.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        {
                            // Back is passed to the context as an unselect request, together with
                            // whether the save button is enabled, and the key is consumed.
                            Singleton<AppSourceSelectPageContext>.GetInstance().UnSelectItem(false, buttonLayout.IsSaveButtonEnable(), false);
                            return true;
                        }
                    case "XF86Exit":
                        {
                            Tizen.Applications.Application.Current.Exit();
                            return true;
                        }
                }
            }

            // Keys not handled above are left for other handlers.
            return false;
        }
    }
}
