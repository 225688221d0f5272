/*
 * Runs NUI FocusManager operations on the main thread. A call made on the main thread acts at
 * once; a call from any other thread is posted to MainThreadUtil.MainContext and acts later.
 * SetFocusToTopView takes the top focusable view from ViewControl and sends it through the same
 * path.
 */
using System;
using System.Threading;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class FocusControl
    {

        /// <summary>
        /// Shared instance used by callers. The class holds no state of its own.
        /// </summary>
        public static FocusControl Instance { get; } = new FocusControl();

        public void ClearFocus()
        {
            try
            {

                if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
                {
                    FocusManager.Instance.ClearFocus();
                }
                else
                {
                    // The posted callback runs later, so focus is still set when this returns. An
                    // exception inside the callback is not caught by this try.
                    MainThreadUtil.MainContext.Post(obj => { FocusManager.Instance.ClearFocus(); }, null);
                }

            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public void SetCurrentFocusView(View view)
        {
            try
            {
                if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
                {
                    FocusManager.Instance.SetCurrentFocusView(view);
                }
                else
                {
                    // The view is captured by the closure and is focused when the main thread runs
                    // the posted callback.
                    MainThreadUtil.MainContext.Post(obj => { FocusManager.Instance.SetCurrentFocusView(view); }, null);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public void SetFocusToTopView()
        {
            try
            {
                View topFocusableView = ViewControl.Instance.GetTopFocusableView();
                // When ViewControl reports no focusable view, the call is logged and the current
                // focus is left unchanged.
                if (topFocusableView != null)
                {
                    SetCurrentFocusView(topFocusableView);
                }
                else
                {
                    ArtLog.E("Top focusable view is null");
                }
            }
            catch(Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

    }
}
