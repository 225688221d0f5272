/*
 * Shows a single spinner while work is pending and restores keyboard focus when it is hidden.
 * ShowLoading remembers the focused view and clears focus. It then rebuilds the spinner and places
 * it either in a caller-supplied view or in a new centered layout on top of the default layer.
 * HideLoading destroys both and refocuses the remembered view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.VoiceInstant.Common;

namespace com.quavilor.tv.VoiceInstant.Widget
{
    internal class LoadingWidget
    {
        private static readonly LoadingWidget _loadingView = new LoadingWidget();

        private Loading loading;
        private RootLayout loadingLayout;
        private bool isShowing = false;
        private View focusView;

        private LoadingWidget()
        {
        }

        public static LoadingWidget Instance
        {
            get { return _loadingView; }
        }

        public bool IsShowing
        {
            get { return isShowing; }
        }

        public void ShowLoading(View layout = null)
        {
            VoiceInstantLogger.E("Show Loading.");

            // Focus is captured only on the first call, because a repeated call would see focus
            // already cleared and lose the view to restore.
            if (!isShowing)
            {
                focusView = FocusManager.Instance.GetCurrentFocusView();
            }
            FocusManager.Instance.ClearFocus();

            // Any previous spinner and layout are destroyed first, so a repeated call replaces the
            // spinner instead of adding a second one.
            CommonFunc.ViewDestroy(ref loading);
            CommonFunc.ViewDestroy(ref loadingLayout);

            loading = new Loading("C_Loading_01")
            {
                UnitSize = new UnitSize(15, 15),
            };

            if (layout == null)
            {
                loadingLayout = new RootLayout(Window.Instance.GetDefaultLayer())
                {
                    Name = "rootLayout",
                    LayoutParam =
                  {
                    Align = Aligns.Center,
                    Rearrange = RearrangeRules.Horizontal,
                  },
                };

                loadingLayout.Add(loading);
                // Raised so the spinner draws above other views on the default layer.
                loadingLayout.RaiseToTop();
                loadingLayout.UpdateLayout();
            }
            else
                layout.Add(loading);

            loading.UpdateLayout();
            isShowing = true;
        }

        public void HideLoading()
        {
            VoiceInstantLogger.E();

            isShowing = false;

            CommonFunc.ViewDestroy(ref loading);
            CommonFunc.ViewDestroy(ref loadingLayout);

            if (focusView != null)
            {
                FocusManager.Instance.SetCurrentFocusView(focusView);
            }
        }
    }
}
