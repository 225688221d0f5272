/*
 * Gives pages a shared lifecycle. RenderView builds a clipped RootLayout on the given layer, hooks
 * key, touch, relayout and tap handling to it, and then calls the subclass's _RenderView.
 * DestroyView calls _DestroyView first and then undoes those steps. PauseView records the focused
 * view in lastFocusObj and clears focus, ResumeView restores it, and the back key is ignored until
 * such a focus has been recorded. Window-rotation events refresh bIsLandscape and call the
 * UpdateView hook, and show and hide animations are skipped with their callbacks run at once.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using CSAccount.Common_Util.Widget;
using System.Collections.Generic;

namespace CSAccount.Common_Util.Views
{
    public abstract class FluxPartialView : BaseView
    {
        /// <summary>
        /// A random GUID string, generated for each instance in the constructor.
        /// </summary>
        protected string viewID;
        /// <summary>
        /// Set only by RenderFinish; nothing here resets it.
        /// </summary>
        protected bool renderComplete;
        /// <summary>
        /// Starts true and is refreshed from WindowUtil in RenderView and on each rotation event
        /// that has a non-null payload.
        /// </summary>
        protected bool bIsLandscape = true;
        /// <summary>
        /// Created in RenderView and torn down in DestroyView; it is null before the first render.
        /// </summary>
        protected Tizen.TV.FLUX.Component.RootLayout Partial_RootLayout;

        /// <summary>
        /// The layer passed to RenderView; RenderFinish and DestroyView use it to remove content.
        /// </summary>
        private Layer parentLayer;
        /// <summary>
        /// Created once per instance, attached to the root layout in RenderView, and detached and
        /// disposed in DestroyView.
        /// </summary>
        private readonly TapGestureDetector tapGestureDetector;

        protected FluxPartialView()
        {
            viewID = Guid.NewGuid().ToString();
            // A null lastFocusObj means no focus has been recorded yet, so OnKeyEvent swallows the
            // back key until PauseView fills it.
            lastFocusObj = null;
            tapGestureDetector = new TapGestureDetector();
            // Subscribes to rotation in the constructor; DestroyView unsubscribes.
            EventMediator.On(SSOEvent.EVENT_WIN_ROTATE_CHANGE, new _EventHandler(OnWinRotateChange));
        }

        public override void ShowView()
        {
        }

        public override void HideView()
        {
        }

        public override void DisposeViewResource()
        {
        }

        public override void StartShowAnimation(NavigateInfo navigateInfo = null, Action finishCB = null)
        {
            SSOLogger.Start("Not Support show animation for partial view");
            // No animation runs; finishCB is invoked synchronously, so a caller waiting for
            // completion continues immediately.
            if (finishCB != null)
            {
                finishCB();
            }
        }

        public override void StartHideAnimation(NavigateInfo navigateInfo = null, Action finishCB = null)
        {
            SSOLogger.Start("Not Support hide animation for partial view");
            if (finishCB != null)
            {
                finishCB();
            }
        }

        public override void RenderFinish()
        {
            SSOLogger.Start();
            renderComplete = true;
            //remove background layout if necessary
            if (!PageManager.Instance.HasFullScreenPage())
            {
                // The background layout is removed only when no full-screen page exists and
                // PageManager reports this view as current.
                if (PageManager.Instance.GetCurrentView() == this)
                {
                    RemoveBackgroundLayout(parentLayer);
                }
            }
        }

        public virtual void BackKeyEventHandlerWithRes(string res, ExitType type = ExitType.CurrentPage)
        {
            // PageManager performs the navigation with afterPageBackOp and the result string;
            // OnKeyEvent passes the enum name "XF86Back" as res.
            PageManager.Instance.Back(afterPageBackOp, type, res);
        }

        public override void RenderView(Layer layer, NavigateInfo navigateInfo = null)
        {
            SSOLogger.Start();

            // Any exception is logged and swallowed, so a failure part-way leaves whatever was
            // already set up in place.
            try
            {
                SSOUtil.SetSSOViewStatus((int)SSOViewStatus.VISIBLE);
                _ = navigateInfo?.PageParam;
                // Stored before the layout is built, so DestroyView can remove the layout from
                // this same layer.
                parentLayer = layer;
                Partial_RootLayout = new Tizen.TV.FLUX.Component.RootLayout(layer, default(Tizen.TV.FLUX.Component.LayoutTypes))
                {
                    Name = "Partial_RootLayout",
                    ClippingMode = ClippingModeType.ClipToBoundingBox,
                    MarginMinimumSize = 0
                };

                Partial_RootLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.BELOW_LEFT;

                // These are the handlers DestroyView unhooks; keep both lists matching.
                Partial_RootLayout.Relayout += new System.EventHandler(Partial_RootLayout_Relayout);
                Partial_RootLayout.KeyEvent += OnKeyEvent;
                Partial_RootLayout.TouchEvent += OnTouchEvent;
                tapGestureDetector.Attach(Partial_RootLayout);
                bIsLandscape = WindowUtil.IsLandScapeViewMode();
                SSOLogger.Info($"{Tizen.NUI.Window.Instance.WindowSize.Width}; {Tizen.NUI.Window.Instance.WindowSize.Height}");
                // Subclass content is built last, after the root layout, handlers and orientation
                // are ready.
                _RenderView(navigateInfo);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        private void Partial_RootLayout_Relayout(object sender, System.EventArgs e)
        {
            SSOLogger.Start();
            // Only RootLayout senders are relaid out; any other sender is ignored.
            if (sender is RootLayout ctr)
            {
                ctr?.UpdateLayout();
            }
            SSOLogger.End();
        }

        public override void DestroyView()
        {
            SSOLogger.Start();
            try
            {
                // Unsubscribing first stops rotation events from calling UpdateView while teardown
                // runs.
                EventMediator.Remove(SSOEvent.EVENT_WIN_ROTATE_CHANGE, OnWinRotateChange);
                _DestroyView();

                if (tapGestureDetector != null)
                {
                    tapGestureDetector.DetachAll();
                    tapGestureDetector.Dispose();
                }

                // If RenderView never ran, both fields are null and the layout teardown is
                // skipped.
                if (parentLayer != null && Partial_RootLayout != null)
                {
                    // Removing a newly created delegate works because C# delegate equality
                    // compares the target and the method.
                    Partial_RootLayout.Relayout -= new System.EventHandler(Partial_RootLayout_Relayout);
                    Partial_RootLayout.KeyEvent -= OnKeyEvent;
                    Partial_RootLayout.TouchEvent -= OnTouchEvent;

                    parentLayer.Remove(Partial_RootLayout);
                    Partial_RootLayout.Dispose();
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        /// <summary>
        /// Returning true marks every touch on the root layout as consumed.
        /// </summary>
        protected virtual bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            SSOLogger.Start();
            return true;
        }

        protected virtual bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down is handled; key-up and other states fall through and return false.
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName + " ");
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    // No focus has been recorded yet, so the back key is consumed without
                    // navigating.
                    if (lastFocusObj == null)
                    {
                        SSOLogger.Info("do not resume before page, ignore back key");
                        return true;
                    }
                    BackKeyEventHandlerWithRes(PopupBackEventType.XF86Back.ToString());
                    return true;

                }
                if (e.Key.KeyPressedName == "XF86Exit")
                {
                    // The exit key runs the extend handler but still returns false, so the event
                    // keeps propagating.
                    ExitKeyClickExtendHandler();
                }
            }
            return false;
            
        }

        public override void ResumeView()
        {
            SSOLogger.Start();
            // While the loading indicator is shown, both resume and pause leave focus untouched.
            if (SSOLoading.IsLoadingShow)
            {
                SSOLogger.End();
                return;
            }
            // Focus is restored only if a view was recorded and that view does not already have
            // focus.
            if (lastFocusObj != null && !lastFocusObj.HasFocus())
            {
                EnableAndSetLastFocus();
                SSOLogger.End();
            }
        }

        public override void PauseView()
        {
            SSOLogger.Info();

            if (SSOLoading.IsLoadingShow)
            {
                SSOLogger.Info();
                return;
            }

            // An existing lastFocusObj is kept; the current focus is captured only when none is
            // recorded, and it may itself be null.
            if (lastFocusObj == null)
            {
                lastFocusObj = Tizen.NUI.FocusManager.Instance.GetCurrentFocusView();
                SSOLogger.Info($"reset lastFocusObj {lastFocusObj}");
            }
            // Focus is cleared on every pause that the loading check does not block.
            FocusManager.Instance.ClearFocus();
        }

        /// <summary>
        /// The default does nothing; rotation calls it with no navigateInfo.
        /// </summary>
        protected virtual void UpdateView(NavigateInfo navigateInfo = null) { }
      
        private void OnWinRotateChange(object obj)
        {
            // A null payload is ignored, which leaves orientation and layout unchanged.
            if (obj != null)
            {
                bIsLandscape = WindowUtil.IsLandScapeViewMode();
                UpdateView();
            }
        }
    }
}
