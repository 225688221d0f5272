using CSAccount.Common_Util.Widget;
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Network.WiFi;
using Tizen.TV.Device.Terms;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;


namespace CSAccount.Common_Util.Views
{
    /// <summary>
    /// All page view layer templet should inherit this class.
    /// </summary>
    public abstract class BaseView : IBaseView
    {
        //creat transparent layer for page animation
        private static SSOTemplate rootBaseTemplate = null;

        protected View lastFocusObj = null;

        /// <summary>
        /// You can set an operation before page back
        /// </summary>
        protected PageManager.PageExitCB afterPageBackOp = null;
        protected AppControlReceivedEventArgs appEventArgsInBaseView = null;

        /// <summary>
        /// This is the only function that page view templet can overwrite, you should not overwrite any other function
        /// </summary>
        protected abstract void _RenderView(NavigateInfo navigateInfo);

        /// <summary>
        /// This is the only function that page view templet can overwrite, you should not overwrite any other function
        /// <para>Notice:when destroy any resource used in this view</para>
        /// <para>The next operation after page is totally back, so be careful to dispose resource </para>
        /// <para>If the resource is not used by next page, it can be destroyed now</para>
        /// </summary>
        protected abstract void _DestroyView();

        /// <summary>
        /// Show the view that has been rendered
        /// </summary>
        public abstract void ShowView();

        public abstract void StartShowAnimation(NavigateInfo navigateInfo = null, Action CB = null);

        /// <summary>
        /// Hide the view that has been rendered
        /// </summary>
        public abstract void HideView();

        public abstract void StartHideAnimation(NavigateInfo navigateInfo = null, Action CB = null);

        /// <summary>
        /// Resume the view that has been paused
        /// </summary>
        public abstract void ResumeView();

        /// <summary>
        /// Destroy the view that has been rendered
        /// </summary>
        public abstract void DestroyView();

        /// <summary>
        /// Call this function to render view in any logic process
        /// </summary>
        /// <param name="parentLayer"> window layer</param> 
        /// <param name="navigateInfo"> 
        /// page information used to render this page, navigation work will send this information and use this page's RenderView function
        /// </param> 
        public abstract void RenderView(Layer parentLayer, NavigateInfo navigateInfo = null);

        /// <summary>
        /// Pause the view before exit or enter another view
        /// </summary>
        public abstract void PauseView();

        /// <summary>
        /// Operation to inform the rendering process is finished
        /// </summary>
        public abstract void RenderFinish();

        /// <summary>
        /// Dispose resource need to deal with in specific view,  
        /// IF YOU USE SOME OBJECT AND STORED IN VIEW CLASS, YOU SHOULD IFLUSH THEM IN THIS FUNCTION
        /// for example: If you are registered some events, you should do unregister
        /// </summary>
        public abstract void DisposeViewResource();

        /// <summary>
        /// Create background layout in root window, launch by wizard or SSOUG ignores this operation
        /// </summary>
        public void CreateBackgroundLayout(Layer fullScreenLayer, bool needAdd)
        {
            SSOLogger.Start($"{needAdd}");
            // Pages launched by the wizard or by SSOUG never get the shared background layer, so
            // it stays null and RemoveBackgroundLayout does nothing for them.
            if (SSOUtil.IsLaunchByWizard() || SSOUtil.IsLaunchBySSOUG)
            {
                SSOLogger.Info("use wizard window, so no need rootBaseTemplate in OOBE");
                return;
            }

            // The layer is static and shared by every page, so only the first page that asks for
            // it with needAdd true and a non-null layer creates it; later calls keep that same
            // instance.
            if (rootBaseTemplate == null && needAdd && fullScreenLayer != null)
            {
                SSOLogger.Info("Create rootBaseTemplate for page animation");
                rootBaseTemplate = new SSOTemplate(fullScreenLayer, PageTemplateType.PAGE_TEMPLATE_TYPE_BASE, false);
                // Kept at the bottom of the layer so page content and its animations draw above
                // it.
                rootBaseTemplate.SetLowerToBottom();
            }
        }

        /// <summary>
        /// Remove background layout from root window
        /// </summary>
        public void RemoveBackgroundLayout(Layer fullScreenLayer)
        {
            SSOLogger.Start();
            if (rootBaseTemplate != null)
            {
                // The static field is cleared after removal so that a later CreateBackgroundLayout
                // call builds a new template instead of reusing the removed one.
                rootBaseTemplate.RemoveRootLayoutFromLayer(fullScreenLayer);
                rootBaseTemplate = null;
            }
        }

        protected static bool NoLoginAccount()
        {
            return String.IsNullOrEmpty(AccountInfo.GetLoginId());
        }

        protected virtual void ExitKeyClickExtendHandler()
        {
            SSOLogger.Start();
        }

        /// <summary>
        /// Call this method to set operation
        /// </summary>
        protected void SetOperationWhenClickBackKey(PageManager.PageExitCB op)
        {
            afterPageBackOp = op;
        }

        /// <summary>
        /// Default operation when click back key which contains page active
        /// and the next operation can be assigned by page
        /// you should overwrite this function if want to do something special
        /// </summary>
        protected virtual void BackKeyEventHandler()
        {
            SSOLogger.Start();
            // The callback set through SetOperationWhenClickBackKey is passed on here; if none was
            // set, null is passed.
            PageManager.Instance.Back(afterPageBackOp, ExitType.PAGE_SKIP_CURRENT, "");
        }

        protected static void TtsReader(string content)
        {
            SSOLogger.Info("TTS text : [" + content + "]");
            // Any speech still playing is stopped first so the new text is not queued behind it.
            TtsWrapper.GetInstance().Stop();
            TtsWrapper.GetInstance().Play(content, false, false);
        }

        protected void PlayLoading()
        {
            SSOLogger.Start();
            // Focus is cleared while loading is shown. Nothing is cleared when no focus item has
            // been recorded.
            DisableFocus();
            SSOLoading.ShowLoadingView();
        }

        protected void StopLoading(bool isSetFocus = true)
        {
            SSOLogger.Start();
            SSOLoading.HideLoadingView();
            // Focus only comes back if a page has recorded a focus item through SetFocusItem or
            // SetFocusGained; with isSetFocus false the caller must restore focus itself.
            if (isSetFocus && null != lastFocusObj)
            {
                EnableAndSetLastFocus();
            }
        }

        /// <summary>
        /// Every page object should set the last focused object to focus manager
        /// </summary>
        /// <param name="focusItem">The last focus item</param>
        /// <returns>
        /// The view which want to set focus view
        /// </returns>
        public BaseView SetFocusItem(View focusItem)
        {
            // The reference is only stored here; focus is applied later by EnableAndSetLastFocus.
            this.lastFocusObj = focusItem;
            SSOLogger.Start($"{this.lastFocusObj}");
            SSOButtonText btn = focusItem as SSOButtonText;
            if (btn != null)
            {
                // Only SSOButtonText items have their text logged; any other view type is still
                // stored.
                SSOLogger.Info(btn.Text);
            }
            // Returns this page so the call can be chained.
            return this;
        }

        public View GetFocusItem()
        {
            SSOLogger.Start($"{this.lastFocusObj}");
            return this.lastFocusObj;
        }

        public void EnableAndSetLastFocus()
        {
            SSOLogger.Start($"{this.lastFocusObj}");
            if (this.lastFocusObj != null)
            {
                // Focusable is set to true before the view is handed to the focus manager, so a
                // view that was made unfocusable can take focus again.
                this.lastFocusObj.Focusable = true;
                FocusManager.Instance.SetCurrentFocusView(this.lastFocusObj);
            }
        }

        public void DisableFocus()
        {
            SSOLogger.Start($"{this.lastFocusObj}");
            if (this.lastFocusObj != null)
            {
                // Clears the current focus wherever it is, not only on the recorded item; the
                // recorded reference is kept so focus can be restored.
                FocusManager.Instance.ClearFocus();
            }
        }

        public void SetFocusGained(View obj)
        {
            // Same as SetFocusItem, without the return value.
            SetFocusItem(obj);
        }
    }
}
