namespace Tizen.TV.Service.Wizard
{
    /// <summary>
    /// Provide api to the mobile page.
    /// </summary>
    public interface IWizardMobilePage
    {
        /// <summary>
        /// It represents the name of Activity.
        /// </summary>
        string ActivityId { get; }

        /// <summary>
        /// It represents the name of the Page.
        /// </summary>
        string PageName { get; }

        /// <summary>
        /// Method to be called when the page is moved.
        /// </summary>
        /// <param name="curStep">Step of the current page.</param>
        /// <param name="preStep">Step of the previous page.</param>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param>
        void OnStepChangedForMobile(string curStep, string preStep, PageMovingDirections direction);

        /// <summary>
        /// Method to be called when the mobile device switches to the TV status.
        /// </summary>
        /// <param name="status">EasySetup and Iotcloud.</param>
        void OnMobileConnected(MobileConnectionStatuses status);

        /// <summary>
        /// Method to be called when the mobile unintentionally switches to the TV status.
        /// </summary>
        /// <param name="mobileName">Mobile device's model name.</param>
        /// <param name="reason">Reason for the failed setup.</param>
        void OnMobileUnConnected(string mobileName, MobileUnConntionReasons reason = MobileUnConntionReasons.None);

        /// <summary>
        /// Method to be called when the mobile needs delay while moving to a specific page.
        /// </summary>
        /// <param name="mobileName">Mobile device's model name.</param>
        void OnMobileDelaying(string mobileName);

        /// <summary>
        /// Method to be called in check point if all mobile pages become the current page.
        /// </summary>
        /// <returns>Returns the check result that the page should be started.(Returns true to start the activity.)</returns>
        bool WhetherActivityForMobile();

        /// <summary>
        /// Method to check whether the current page should be skipped or not.
        /// </summary>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param>
        /// <returns>Returns true to skip the current page and move on to the next page.</returns>
        bool WhetherSkipForMobile(PageMovingDirections direction);

        /// <summary>
        /// Method to be called when a message is received from the mobile device.
        /// </summary>
        /// <param name="message">The message received from the mobile device.</param>
        void OnMessageFromMobile(string message);
    }
}
