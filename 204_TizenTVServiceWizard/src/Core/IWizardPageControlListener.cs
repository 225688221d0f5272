using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Provide api to the page informer.
    /// </summary>
    internal interface IWizardPageControlListener
    {
        /// <summary>
        /// Move to the state before the current state pauses.
        /// </summary>
        void GotoNextPage();

        /// <summary>
        /// Move to the state back to the previous state.
        /// </summary>
        void GotoPrevPage();

        /// <summary>
        /// Move to a specific state.
        /// </summary>
        /// <param name="targetPageName">State to move to.</param>
        void GotoSpecificPage(string targetPageName);

        /// <summary>
        /// Move to the beginning of all states.
        /// </summary>
        void GotoStartPage();

        /// <summary>
        /// End the wizard.
        /// </summary>
        void ExitApp();

        /// <summary>
        /// Perform reordering of the list of States.
        /// </summary>
        void RestructOrderedPage();

        /// <summary>
        /// Represents update of components.
        /// </summary>
        /// <param name="obj">Component to be updated.</param>
        /// <param name="control">refresh type on the component.</param>
        /// <param name="custom">custom string to set.</param>
        void ControlObject(Components obj, ComponentControls control, string custom = "");

        /// <summary>
        /// Represents session of BGM.
        /// </summary>
        /// <param name="control">Type to control the session.</param>
        void ControlBGM(BGMControls control);

        /// <summary>
        /// Represents transmission of KPILog info.
        /// </summary>
        /// <param name="message">Message to be sent.</param>
        void SendKPILog(string message);

        /// <summary>
        /// Method to send messages to other pages.
        /// </summary>
        /// <param name="from">Message sender name.</param>
        /// <param name="dest">Name of the page to which the message will be sent.</param>
        /// <param name="message">Message to be sent.</param>
        /// <param name="callback">Method to be called when the other page sends a response to the message back.</param>
        void SendPageMessage(string from, string dest, string message, ServiceManager.ReplyCallback callback = null);

        /// <summary>
        /// Sends a message to the mobile device.
        /// </summary>
        /// <param name="message">The message to send to the mobile device.</param>
        void SendMessageToMobile(string message);

        /// <summary>
        /// Represents update of pause and termination status.
        /// </summary>
        /// <param name="status">Status to be applied.</param>
        void SetPauseExitStatus(PauseTerminationTypes status);
    }
}
