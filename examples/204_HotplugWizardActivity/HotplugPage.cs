/*
 * Gives the wizard one page whose view tree exists only between OnPrepare and OnHide. OnPrepare
 * builds the tree once, either through the builder, which returns the view to focus, or as the
 * default notification screen with a Next button. OnShow moves the focus to that view. OnHide
 * unsubscribes the key handler and disposes the tree, so the next OnPrepare builds a fresh one.
 * Key presses on the tree drive WizardPageControl forward and back.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.Source;
using Tizen.TV.Service.Wizard;

namespace Com.Quavilor.TV.Wizard.Hotplug
{
    /// <summary>
    /// One page: its layout is built on the content layer when it is prepared and disposed when it
    /// is hidden (as the wizard's legacy pages do). Without a builder the page is 074's
    /// ConnectedSourceNotificationScreen showing one detected source and its buttons.
    /// </summary>
    internal class HotplugPage : IWizardProdPage
    {
        private readonly Layer contentLayer;
        /// <summary>
        /// When null, the default screen is built. Otherwise it fills the given root and returns
        /// the view to focus; a null result leaves focus alone in OnShow.
        /// </summary>
        private readonly Func<RootLayout, View> build;
        /// <summary>
        /// Null whenever the page is not prepared, and PageLayout returns null then as well.
        /// </summary>
        private RootLayout root;
        private View focusView;

        public HotplugPage(string activityId, string pageName, Layer contentLayer, Func<RootLayout, View> build)
        {
            ActivityId = activityId;
            PageName = pageName;
            this.contentLayer = contentLayer;
            this.build = build;
        }

        public string ActivityId { get; }

        public string PageName { get; }

        public Layout PageLayout => root;

        public void OnCreate()
        {
        }

        public void OnDestroy()
        {
        }

        public void OnPrepare(PageMovingDirections direction)
        {
            // A repeated prepare keeps the existing tree and its single key subscription.
            if (root != null)
            {
                return;
            }
            if (build != null)
            {
                root = new RootLayout(contentLayer, LayoutTypes.Vertical, false) { Name = PageName };
                root.LayoutParam.Align = Aligns.Center;
                focusView = build(root);
            }
            else
            {
                // The source number 13 is used both for the layout and for SetSourceLayout.
                // Loading starts and stops within this call, so the page opens with the finished
                // source and its buttons.
                var screen = new ConnectedSourceNotificationScreen(contentLayer, LayoutTypes.Vertical, false);
                screen.ShowLoadingStatus();
                var source = new SourceLayout(13);
                screen.AddSourceLayout(source);
                screen.SetSourceLayout(13, source.iconPath, "HDMI 1", 1);
                screen.StopLoadingAllSourceLayout();
                screen.HideLoadingStatus();
                screen.ShowButtons();
                focusView = HotplugActivity.AddButton(screen.buttonLayout, "Next");
                root = screen;
            }
            // One subscription per build; the unsubscribe in OnHide pairs with it.
            root.KeyEvent += OnKey;
            root.UpdateLayout();
        }

        public void OnShow(PageMovingDirections direction)
        {
            if (focusView != null)
            {
                FocusManager.Instance.SetCurrentFocusView(focusView);
            }
        }

        public void OnHide(PageMovingDirections direction)
        {
            if (root != null)
            {
                root.KeyEvent -= OnKey;
                root.Dispose();
                root = null;
            }
        }

        /// <summary>Return goes to the next page, Back to the previous one.</summary>
        private bool OnKey(object source, View.KeyEventArgs e)
        {
            // Only key-down is handled, so the release of the same press does not move a second
            // page; returning false leaves the key to other handlers.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            switch (e.Key.KeyPressedName)
            {
                case "Return":
                    // Returning true marks the key as consumed.
                    WizardPageControl.GotoNextPage();
                    return true;
                case "XF86Back":
                case "BackSpace":
                    WizardPageControl.GotoPrevPage();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The page always counts as an activity page, and WhetherSkip never skips it.
        /// </summary>
        public bool WhetherActivity() => true;

        public bool WhetherSkip() => false;

        public void OnWizardObjectClick(Components obj)
        {
        }

        public void OnPageMessage(string from, string message, ref string reply)
        {
        }

        public void DeveloperInfo(ref DeveloperInfos info)
        {
            // Fixed values; the argument's other fields are left as given.
            info.Owner = "example";
            info.MainComponent = "wizard";
            info.SubComponent = "hotplug";
        }

        public void OnPageChanged(string curpage, string prevpage)
        {
        }

        public void OnPagePassed(List<string> passedpage, PageMovingDirections direction)
        {
        }
    }
}
