/*
 * Asks the system application with the stored id to show a number pad while blocking a view's
 * directional focus links, and learns when the pad closes by watching a vconf key. The constructor
 * starts the vconf listener, so each instance hears status changes until Dispose. RenderView saves
 * and clears the parent's four focus links, sends the launch request, and on success registers the
 * touch intercept through NumberPadSub. When the key reads anything other than 1, the links are
 * restored, InputBackEvent fires once, and all its subscribers are removed. Dispose hides the pad,
 * stops listening and unregisters the intercept.
 */
using System;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System;

namespace CSAccount.Common_Util.Widget
{
    public class NumberPadView
    {
        /// <summary>
        /// The last view passed to RenderView; its focus links are restored when the pad closes or
        /// its launch fails.
        /// </summary>
        private View parentView;
        /// <summary>
        /// These four fields hold the parent's links saved by SaveAndBlockFocus for
        /// ResaveOldFocusRule.
        /// </summary>
        private View LeftFocusableView;
        private View RightFocusableView;
        private View UpFocusableView;
        private View DownFocusableView;
        /// <summary>
        /// Cleared after each close, so a subscriber hears at most one close per subscription.
        /// </summary>
        public event EventHandler<InputBackEventArgs> InputBackEvent;
        /// <summary>
        /// Target of both the show request in RenderView and the hide request in HideView.
        /// </summary>
        string strApplicationId = "org.tizen.function-osd";

        public NumberPadView()
        {
            SSOLogger.Start();

            // Listening starts here, so a status change before any RenderView restores nothing, as
            // parentView is still null, but still fires InputBackEvent.
            this.SetVconfListener();
        }

        public void Dispose()
        {
            SSOLogger.Info();
            this.HideView();
            this.UnsetVconfListener();
            NumberPadSub.UnregisterInterceptTouchEvent();
        }

        public void RenderView(View view)
        {
            SSOLogger.Start();

            // A null view saves nothing, launches nothing and registers no intercept.
            if (view == null)
            {
                return;
            }

            this.parentView = view;
            // Focus links are cleared before the launch so the parent cannot move focus while the
            // pad is up.
            SaveAndBlockFocus(parentView);

            // A failed launch is logged, the focus links are restored and the touch intercept is
            // not registered.
            try
            {
                AppControl myControl = new AppControl();
                myControl.ApplicationId = strApplicationId;
                myControl.ExtraData?.Add("launch_mode", "launch_no_toggle");
                myControl.ExtraData?.Add("skipdone", "skip");
                myControl.ExtraData?.Add("type", "NUM_ZIP");
                AppControl.SendLaunchRequest(myControl);

                SSOLogger.Info("Number pad show");
            }
            catch (Exception exception)
            {
                SSOLogger.Err($"Exception: {exception.Message}");
                ResaveOldFocusRule(parentView);
                return;
            }

            // Reached only when the launch request did not throw.
            NumberPadSub.RegisterInterceptTouchEvent(parentView);
        }

        /*
         * Save the Focue Rule and Block the temporarily.
         */
        private void SaveAndBlockFocus(View view)
        {
            if(view == null)
            {
                return;
            }
            LeftFocusableView = view.LeftFocusableView;
            RightFocusableView = view.RightFocusableView;
            UpFocusableView = view.UpFocusableView;
            DownFocusableView = view.DownFocusableView;

            // All four directions are cleared, leaving the parent with no directional focus
            // targets.
            view.LeftFocusableView = null;
            view.RightFocusableView = null;
            view.DownFocusableView = null;
            view.UpFocusableView = null;
        }

        /// <summary>
        /// Called when the pad closes or its launch fails; a second RenderView before that would
        /// overwrite the saved links with the nulls set here.
        /// </summary>
        private void ResaveOldFocusRule(View view)
        {
            if(view == null)
            {
                return;
            }
            view.LeftFocusableView = this.LeftFocusableView;
            view.RightFocusableView = this.RightFocusableView;
            view.DownFocusableView = this.DownFocusableView;
            view.UpFocusableView = this.UpFocusableView;
        }

        /// <summary>
        /// Sends a hide command to the pad application and only logs failures; focus links are
        /// restored by the vconf callback, not here.
        /// </summary>
        public void HideView()
        {
            try
            {
                AppControl myControl = new AppControl();
                myControl.ApplicationId = strApplicationId;
                myControl.ExtraData?.Add("cmd", "hide");
                AppControl.SendLaunchRequest(myControl);
                SSOLogger.Info("Number pad hide");
            }
            catch (Exception exception)
            {
                SSOLogger.Err($"Exception: {exception.Message}");
            }
        }

        private unsafe void SetVconfListener()
        {
            SSOLogger.Info();

            // Registers with IntPtr.Zero user data; the callback reads the key's value again
            // itself.
            Vconf.NotifyKeyChanged("memory/function-osd/number_pad_show", OnNumberPadStatusChanged, IntPtr.Zero);
        }

        private void UnsetVconfListener()
        {
            SSOLogger.Info();

            Vconf.IgnoreKeyChanged("memory/function-osd/number_pad_show", OnNumberPadStatusChanged);
        }
        /// <summary>
        /// Runs on every change of the vconf key and reads its current integer value.
        /// </summary>
        private void OnNumberPadStatusChanged(IntPtr node, IntPtr userData)
        {
            SSOLogger.Info();

            try
            {
                Vconf.GetInt("memory/function-osd/number_pad_show", out int status);

                SSOLogger.Info($"Number pad vconf status: {status} ");

                // Any value other than 1 counts as closed, e.g. 0 restores the links and notifies,
                // while 1 does nothing.
                if (status != 1)
                {
                    ResaveOldFocusRule(parentView);
                    // Raised with a null sender and null user data.
                    InputBackEvent?.Invoke(null, new InputBackEventArgs(null));

                    // To prevent back key event after hide number pad
                    if (InputBackEvent != null)
                    {
                        var handlerList = InputBackEvent.GetInvocationList();

                        if (handlerList != null && handlerList.Length > 0)
                        {
                            SSOLogger.Info("Delete InputBackEvent");

                            foreach (var handler in handlerList)
                            {
                                InputBackEvent -= handler as EventHandler<InputBackEventArgs>;
                            }
                        }
                        InputBackEvent = null;
                    }
                }
            }
            catch (Exception e)
            {
                // A failed read or handler exception is only logged, leaving the focus links and
                // subscribers as they were at that point.
                SSOLogger.Err($"{e.Message} : {e.StackTrace}");
            }
        }
    }
}
