/*
 * Base for views built on a FLUX Template. It creates the template on the window's default layer
 * using the subclass's TemplateType, exposes the template's RootLayout area as the root layout,
 * and disposes the template through DisposeRootLayout. Subclasses fill the named areas and then
 * call AddCommonEventHandler to hook key and focus handling on the root area. They call
 * RemoveCommonEventHandler before disposal, and the shared key handler closes the view on Back.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Log = Com.Quavilor.TV.ArtApp.UI.ArtLog;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// TemplateViewBase
    /// </summary>
    internal abstract class TemplateViewBase : ViewBase
    {
        protected const string RootLayoutName = "RootLayout";

        /// <summary>
        /// Area names passed to Template.GetAreaLayout and AddItem; the chosen TemplateType must
        /// define every area a subclass uses.
        /// </summary>
        protected const string TopName = "TOP";
        protected const string HatName = "HAT";
        protected const string NeckName = "NECK";
        protected const string BodyName = "BODY";
        protected const string SkinName = "SKIN";
        protected const string ButtonsName = "BUTTONS";

        private Template template;
        private Window uiWindow;

        protected abstract string TemplateType { get; }
        protected Template Template { get { return template; } }

        public TemplateViewBase(ViewInfo info, Window uiWindow)
            : base(info, uiWindow)
        {
            this.uiWindow = uiWindow;
        }

        public override void Show()
        {
            base.Show();

            var comp = GetRootLayout();

            // Focus moves to the root only when neither the root nor any child already has focus,
            // and not while loading info exists with BlockKey set; when there is no loading info,
            // focus is taken.
            if ((comp != null) && (false == comp.HasFocusIncludeChild()))
            {
                if (ViewControl.Instance.GetLoadingInfo(out var loadingInfo) == false || loadingInfo.BlockKey == false)
                {
                    FocusControl.Instance.SetCurrentFocusView(comp);
                }
            }
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override RootLayout GetRootLayout()
        {
            // Null before the template is built or after it is disposed; the explicit cast throws
            // if the area is not a RootLayout.
            return (RootLayout)template?.GetAreaLayout(RootLayoutName);
        }

        protected override void CreateRootLayout(Window window)
        {
            CreateTemplate(window);
        }

        protected override void DisposeRootLayout()
        {
            UIUtil.DisposeAndEraseTemplate(ref template);
        }

        protected override bool RootLayoutTouchEventHandler(object source, View.TouchEventArgs e)
        {
            Log.I(string.Format("Template touched. mouse button : {0} , state : {1}", e.Touch.GetMouseButton(0), e.Touch.GetState(0)));
            return base.RootLayoutTouchEventHandler(source, e);
        }

        /// <summary>
        /// Only key-down events on a visible root are handled; XF86Back closes the view and returns
        /// true to mark the key as consumed, and any other key returns false.
        /// </summary>
        protected virtual bool TemplateKeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            if (GetRootLayout()?.Visibility == false)
            {
                return false;
            }

            Log.I(string.Format("[{0}] key pressed : {1}", viewInfo.Type, e.Key.KeyPressedName));

            if (e.Key.KeyPressedName == "XF86Back")
            {
                RequestDestroyView();
                return true;
            }
            return false;
        }

        protected virtual void TemplateFocusGained(object sender, EventArgs args)
        {
            Log.I(string.Format("[{0}] Focus gained", viewInfo.Type));
        }

        protected virtual void TemplateFocusLost(object sender, EventArgs args)
        {
            Log.I(string.Format("[{0}] Focus lost", viewInfo.Type));
        }

        protected void AddCommonEventHandler()
        {
            // Must run after the template exists, because the template is read without a null
            // check; if the root area is missing, subscribing is skipped silently.
            var rootLayout = template.GetAreaLayout(RootLayoutName);

            if (rootLayout != null)
            {
                rootLayout.KeyEvent += TemplateKeyEventHandler;
                rootLayout.FocusGained += TemplateFocusGained;
                rootLayout.FocusLost += TemplateFocusLost;
            }
        }

        protected void RemoveCommonEventHandler()
        {
            // Must run while the template still exists, before DisposeRootLayout erases it, and it
            // is meant to pair with an earlier AddCommonEventHandler.
            var rootLayout = template.GetAreaLayout(RootLayoutName);

            if (rootLayout != null)
            {
                rootLayout.KeyEvent -= TemplateKeyEventHandler;
                rootLayout.FocusGained -= TemplateFocusGained;
                rootLayout.FocusLost -= TemplateFocusLost;
            }
        }

        private void CreateTemplate(Window uiWindow)
        {
            template = new Template(uiWindow.GetDefaultLayer(), TemplateType)
            {
                BackgroundEnabled = false,
                ThemeBackgroundColorChip = "CC_Lifestyle_BG_1"
            };

            var rootLayout = GetRootLayout();
            if (rootLayout != null)
            {
                // Made focusable so that Show and subclasses can pass it to
                // FocusControl.SetCurrentFocusView.
                rootLayout.Focusable = true;
            }
        }
    }


}
