using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core.Legacy
{
    /// <summary>
    /// A class for legacy page.
    /// </summary>
    internal class WizardLegacyPage : IWizardProdPage, IWizardMobilePage
    {
        /// <summary>
        /// Activity name of legacy page.
        /// </summary>
        private string activityid;

        /// <summary>
        /// Page name of legacy page.
        /// </summary>
        private string pagename;

        /// <summary>
        /// Returns Activity name.
        /// </summary>
        public string ActivityId
        {
            get
            {
                return activityid;
            }
        }

        /// <summary>
        /// Returns Page name.
        /// </summary>
        public string PageName
        {
            get
            {
                return pagename;
            }
        }

        /// <summary>
        /// It represents the layout of the page.
        /// </summary>
        public Layout PageLayout
        {
            get
            {
                return pagelayout;
            }
        }

        /// <summary>
        /// It is true if it needs to call the native interfaces of the service framework, and it is false if it doesn't.
        /// </summary>
        public bool CallNative { get; set; } = false;

        /// <summary>
        /// A layout for drawing wizard page UI.
        /// </summary> 
        private Layout pagelayout = null;

        /// <summary>
        /// A layer of content view.
        /// </summary>
        private Layer contentLayer = null;

        /// <summary>
        /// Root view of the page; it is non-null only between OnPrepare and the following OnHide.
        /// </summary>
        private RootLayout root = null;

        /// <summary>
        /// Constructor of wizard page.
        /// </summary>
        /// <param name="activityId">Activity id to create.</param>
        /// <param name="pageName">Page name to create.</param>
        /// <param name="contentlayer">Content layer.</param>
        public WizardLegacyPage(string activityId, string pageName, Layer contentlayer)
        {
            // The content layer is only stored here; the root is not attached to it until
            // OnPrepare.
            this.contentLayer = contentlayer;
            this.activityid = activityId;
            this.pagename = pageName;
        }

        /// <summary>
        /// Method to be called when the page is created.
        /// </summary>
        public void OnCreate()
        {
            // Creation does no work; layout setup is deferred to OnPrepare so that it can be
            // rebuilt after each hide.
            FSLogger.Info("OnCreate");
        }

        /// <summary>
        /// Method to be called when the page is destroyed.
        /// </summary>
        public void OnDestroy()
        {
            FSLogger.Info("OnDestroy");
        }

        /// <summary>
        /// Method to be called just before calling OnShow method of the page.
        /// </summary>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param>
        public void OnPrepare(PageMovingDirections direction)
        {
            // The root layout is built lazily on the first prepare and kept until the page is
            // hidden, so repeated OnPrepare calls without a hide reuse the same layout instead of
            // stacking a second root on the content layer.
            if (root == null)
            {
                FSLogger.Info($"content view = {contentLayer}");
                root = new RootLayout(contentLayer, LayoutTypes.Absolute, false);
                // A zero gap keeps children placed exactly where the hosted screen positions them
                // in the absolute layout.
                root.LayoutParam.ItemGap = 0;
                // The background is disabled so the page draws nothing of its own over the content
                // layer.
                root.BackgroundEnabled = false;
                root.Name = "LegacyPage";

                // PageLayout stays null until this first prepare runs, so callers must not read it
                // before OnPrepare.
                pagelayout = root;
            }
            FSLogger.Info("OnPrepare");
        }

        /// <summary>
        /// Method to be called when the page is started created. Called after the page is moved and before it is visible.
        /// </summary>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param>
        public void OnShow(PageMovingDirections direction)
        {
            FSLogger.Info("OnShow");
        }

        /// <summary>
        /// Method to be called when the page is hidden.
        /// </summary>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param> 
        public void OnHide(PageMovingDirections direction)
        {
            FSLogger.Info("OnHide");

            // Hiding disposes the root and clears the field, so the next OnPrepare builds a fresh
            // layout.
            if (root)
            {
                // PageLayout still holds the disposed layout after this point, so callers must not
                // touch it between a hide and the next prepare.
                root.Dispose();
                root = null;
            }
        }

        /// <summary>
        /// Method to be called in check point of WizardApp.
        /// </summary>
        /// <returns>Returns the check result that the page should be started.(Returns true to start the activity and it is normal when there is no check process.)</returns>
        public bool WhetherActivity()
        {
            FSLogger.Info("WhetherActivity");
            // With no check step, the page always reports that its activity may start.
            return true;
        }

        /// <summary>
        /// Method to check whether the current page should be skipped or not.
        /// </summary>
        /// <returns>Returns true to skip the current page and move on to the next page.(false is normal when there is no check process.)</returns> 
        public bool WhetherSkip()
        {
            FSLogger.Info("WhetherSkip");

            // The page is never skipped, so navigation always stops on it.
            return false;
        }

        /// <summary>
        /// Callback method to be called after handling a click event occurred for an object.
        /// </summary>
        /// <param name="obj">Object to be handled (WindowBackLayer,ExitButton,PreviousButton,NextButton,StepIndicator," "SkipText,DimBGSolidColor,DimBGImage,PillarboxImage.)</param>
        public void OnWizardObjectClick(Components obj)
        {
            FSLogger.Info("OnWizardObjectClick");
        }

        /// <summary>
        /// Method to be called when page changed.
        /// </summary>
        /// <param name="curPage">The current page.</param>
        /// <param name="prePage">The prev page.</param>
        public void OnPageChanged(string curPage, string prePage)
        {
            FSLogger.Info("OnPageChanged");
            // Logs both names so that page transitions can be traced.
            FSLogger.Info("curPage:" + curPage + " prePage:" + prePage);
        }

        /// <summary>
        /// Method to be called when being supposed to skip step.
        /// </summary>
        /// <param name="passedpage">Pages passed for skipping according to the mode.</param>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param>
        public void OnPagePassed(List<string> passedpage, PageMovingDirections direction)
        {
            FSLogger.Info("OnPagePassed");
        }

        /// <summary>
        /// Method to be called when an external module inquires about the developer information of a page.
        /// </summary>
        /// <param name="info">Developer information to be included in the results.</param>
        public void DeveloperInfo(ref DeveloperInfos info)
        {
            FSLogger.Info("DeveloperInfo");
        }

        /// <summary>
        /// Method to be called when an external module sends a message to the page.
        /// </summary>
        /// <param name="from">The name of the page that sent the message.</param> 
        /// <param name="message">The message that the page receives from an external module.</param> 
        /// <param name="reply">The message the page sends as a response.</param>
        public void OnPageMessage(string from, string message, ref string reply)
        {
            FSLogger.Info("OnPageMessage");
        }

        /// <summary>
        /// Method to be called when the page is moved.
        /// </summary>
        /// <param name="curStep">Step of the current page.</param>
        /// <param name="preStep">Step of the previous page.</param> 
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param> 
        public void OnStepChangedForMobile(string curStep, string preStep, PageMovingDirections direction)
        {
            FSLogger.Info("OnStepChangedForMobile");
        }

        /// <summary>
        /// Method to be called when the mobile device switches to the TV status. 
        /// </summary>
        /// <param name="status">EasySetup and Iotcloud.</param>
        public void OnMobileConnected(MobileConnectionStatuses status)
        {
            FSLogger.Info("OnMobileConnected");
        }

        /// <summary>
        /// Method to be called when the mobile unintentionally switches to the TV status.
        /// </summary>
        /// <param name="mobileName">Mobile device's model name.</param>
        /// <param name="reason">Reason which failed for setup.</param>
        public void OnMobileUnConnected(string mobileName, MobileUnConntionReasons reason = MobileUnConntionReasons.None)
        {
            FSLogger.Info("OnMobileUnConnected");
        }

        /// <summary>
        /// Method to be called when the mobile needs delay while moving to a specific page.
        /// </summary>
        /// <param name="mobileName">Mobile device's model name.</param>
        public void OnMobileDelaying(string mobileName)
        {
            FSLogger.Info("OnMobileDelaying");
        }

        /// <summary>
        /// Method to be called in check point if all mobile pages become the current page.
        /// </summary>
        /// <returns>Returns the check result that the page should be started.(Returns true to start the activity.)</returns>
        public bool WhetherActivityForMobile()
        {
            FSLogger.Info("WhetherActivityForMobile");
            // With no mobile check step, the page always allows the activity to start.
            return true;
        }

        /// <summary>
        /// Method to check whether the current page should be skipped or not.
        /// </summary>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param> 
        /// <returns>Returns true to skip the current page and move on to the next page.</returns>
        public bool WhetherSkipForMobile(PageMovingDirections direction)
        {
            FSLogger.Info("WhetherSkipForMobile");

            // The page is never skipped in mobile-driven flow, whatever the direction.
            return false;
        }

        /// <summary>
        /// Method to be called when a message is received from the mobile device.
        /// </summary>
        /// <param name="message">The message received from the mobile device.</param>
        public void OnMessageFromMobile(string message)
        {
            FSLogger.Info("OnMessageFromMobile");
        }
    }
}
