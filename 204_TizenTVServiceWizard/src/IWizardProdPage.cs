using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Wizard
{
    /// <summary>
    /// Provide API to the product page.
    /// </summary>
    public interface IWizardProdPage
    {
        /// <summary>
        /// Represents the name of Activity.
        /// </summary>
        string ActivityId { get; }

        /// <summary>
        /// Represents the name of the page.
        /// </summary>
        string PageName { get; }

        /// <summary>
        /// Represents layout of the page.
        /// </summary>
        Layout PageLayout { get; }

        /// <summary>
        /// Method to be called when the page is created.
        /// </summary>
        void OnCreate();

        /// <summary>
        /// Method to be called when the page is destroyed.
        /// </summary>
        void OnDestroy();

        /// <summary>
        /// Method to be called just before calling OnShow method of the page.
        /// </summary>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param> 
        void OnPrepare(PageMovingDirections direction);

        /// <summary>
        /// Method to be called when the page is started created. Called after the page is moved and before it is visible.
        /// </summary>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param>
        void OnShow(PageMovingDirections direction);

        /// <summary>
        /// Method to be called when the page is hidden.
        /// </summary>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param>
        void OnHide(PageMovingDirections direction);

        /// <summary>
        /// Method to be called in check point of Wizard activity.
        /// </summary>
        /// <returns>Returns the check result that the page would start.(Returns true if there is no process to check.)</returns>
        bool WhetherActivity();

        /// <summary>
        /// Method to check whether the current page should be skipped or not.
        /// </summary> 
        /// <returns>Returns true to skip the current page and move on to the next page.(false is normal if there is no check process.)</returns>
        bool WhetherSkip();

        /// <summary>
        /// Callback method to be called after handling a click event occurred for an object.
        /// </summary>
        /// <param name="obj">Object to be handled (WindowBackLayer,ExitButton,PreviousButton,NextButton,StepIndicator,SkipText,DimBGSolidColor,DimBGImage,PillarboxImage.)</param> 
        void OnWizardObjectClick(Components obj);

        /// <summary>
        /// Method to be called when an external module sends a message to the page.
        /// </summary>
        /// <param name="from">The name of the page that sent the message.</param> 
        /// <param name="message">The message that the page received from an external module.</param> 
        /// <param name="reply">The message the page sent back as a response.</param> 
        void OnPageMessage(string from, string message, ref string reply);

        /// <summary>
        /// Method to be called when an external module inquires about the developer information of a page.
        /// </summary>
        /// <param name="info">Developer information to be included in the results.</param>
        void DeveloperInfo(ref DeveloperInfos info);

        /// <summary>
        /// Method to be called when page changed.
        /// </summary>
        /// <param name="curpage">The current page.</param> 
        /// <param name="prevpage">The prev page.</param> 
        void OnPageChanged(string curpage, string prevpage);

        /// <summary>
        /// Method to be called when being supposed to skip step.
        /// </summary>
        /// <param name="passedpage">Pages passed for skipping according to mode.</param>
        /// <param name="direction">How the current page can be moved to the next page (PAGE_MOV_NEXT, PAGE_MOV_PREVIOUS, PAGE_MOV_JUMP, PAGE_MOV_START).</param>
        void OnPagePassed(List<string> passedpage, PageMovingDirections direction);
    }
}
