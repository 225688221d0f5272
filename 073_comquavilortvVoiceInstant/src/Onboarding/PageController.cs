/*
 * Drives the voice-assistant onboarding flow as a sequence of pages, creating the list of pages
 * for a requested onboarding type and moving between them in response to page events and the Exit
 * key. Initialize picks the language source, stores the type, builds the page list and step
 * indicator, then shows the flow. The shared state is pageIndex into PageList, together with
 * totalPageNum. Forward and backward moves animate the current page out and the neighbouring page
 * in, step over pages that ask to be skipped, and at either end either hand control back to the
 * guide onboarding view or exit the program.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using com.quavilor.tv.VoiceInstant;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.PopUp;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.Widget;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    internal class PageController : PageControllerBase
    {
        /// <summary>
        /// Created lazily by the first read of Instance.
        /// </summary>
        private static PageController pageControllerInstance = null;
        public static PageController Instance
        {
            get
            {
                if (pageControllerInstance == null)
                {
                    pageControllerInstance = new PageController();
                }
                return pageControllerInstance;
            }
        }

        /// <summary>
        /// Guards Initialize against running twice; Destroy clears it so the flow can be
        /// initialized again.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Stays empty until Initialize runs, so GetOnboardingType returns "" before that.
        /// </summary>
        private string onboardingType = "";

        /// <summary>
        /// The constructor subscribes OnPageEvent, so raising this event on the controller is how
        /// PAGE_MOVETOPREV, PAGE_MOVETONEXT and PAGE_CREATENEXT reach the navigation methods.
        /// </summary>
        public event EventHandler<EPageEventArgs> PageEventHandler;

        public PageController()
        {
            isKeyEventRegistered = false;
            PageEventHandler += OnPageEvent;
        }

        /// <summary>
        /// A second call before Destroy only logs and returns, so a new type or direction is
        /// ignored until the controller is torn down.
        /// </summary>
        public void Initialize(string type, EPAGE_MOVE_DIRECTION ePageMoveDirection = EPAGE_MOVE_DIRECTION.PAGE_MOVE_NEXT)
        {
            VoiceInstantLogger.Log();

            if (isInit)
            {
                VoiceInstantLogger.Msg("Onboarding has aready initialized.");
                return;
            }

            // Only one locale source is applied, checked in this order; if none of the three modes
            // matches, the current locale is left unchanged.
            if (FMSInfoControl.IsChinaAIMode())
            {
                CommonFunc.SetLocalInfoByOSDLang();
            }
            else if (VConfKeyControl.IsVABixby())
            {
                CommonFunc.SetLocalInfoByVCLang();
            }
            else if (VConfKeyControl.IsVAAlexa())
            {
                CommonFunc.SetLocalInfoByAlexaLanguage();
            }

            // The type is also published to ProgramControl so other components can read it.
            ProgramControl.OnboardingType = onboardingType = type;
            pageMoveDirection = ePageMoveDirection;

            RegisterDefaultKey();
            // Pages must exist before the step indicator is created and Show runs, since both
            // depend on the list and its count.
            CreateAllPageInstance();

            // The widget's flag is true only when the guide onboarding view is not shown.
            StepIndicatorWidget.Instance.Create(!ProgramControl.IsShowUGOnboardingView());
            Show();

            // Set only after every step above has completed.
            isInit = true;
            VoiceInstantLogger.Msg("Initialize finished, isInit : " + isInit);
        }

        public override void Destroy()
        {
            if (isInit)
            {
                base.Destroy();
                isInit = false;
            }
        }

        /// <summary>
        /// Returns this controller's own count, which can differ from ProgramControl.TotalPageNum
        /// when SVA forces that value to 2.
        /// </summary>
        public int getTotalPageNum()
        {
            VoiceInstantLogger.Msg("totalPageNum : " + totalPageNum);
            return totalPageNum;
        }

        public string GetOnboardingType()
        {
            VoiceInstantLogger.Msg("onboardingType : " + onboardingType);
            return onboardingType;
        }

        /// <summary>
        /// Builds the page list for onboardingType with 1-based page numbers. For example,
        /// "SingleAlexa" with FarFieldType 0 gives four pages (sign-in, success, complete,
        /// setup-later) numbered 1 to 4, and turns AOV off. An unknown type leaves the list empty
        /// and totalPageNum at its previous value.
        /// </summary>
        private void CreateAllPageInstance()
        {
            VoiceInstantLogger.Log();

            PageList = new List<OnboardingPageBase>();

            switch (onboardingType)
            {
                case "ONBOARDING":
                    PageList.Add(new OnboardingInitialSetupPage(EPageID.INITIAL_SETUP_PAGE, 1, true));
                    if (FMSInfoControl.IsSupportFarfield())
                    {
                        totalPageNum = 3;
                        PageList.Add(new OnboardingWakeUpPage(EPageID.WAKEUP_PAGE, 2, true));
                        PageList.Add(new OnboardingCompletePage(EPageID.COMPLETE_PAGE, 3, true));
                    }
                    else
                    {
                        totalPageNum = 2;
                        PageList.Add(new OnboardingCompletePage(EPageID.COMPLETE_PAGE, 2, true));
                        // Without far-field support the wake-up page is left out and AOV is
                        // switched off.
                        CommonFunc.SetAOVOnOff(false);
                    }

                    break;

                case "SingleAlexa":
                    PageList.Add(new AlexaSignInPage(EPageID.ALEXA_SIGNIN_PAGE, 1, false));
                    PageList.Add(new AlexaSignInSuccessPage(EPageID.ALEXA_SIGNIN_SUCCESS_PAGE, 2, false));

                    if (FMSInfoControl.FarFieldType() > 0)
                    {
                        totalPageNum = 5;
                        PageList.Add(new OnboardingWakeUpPage(EPageID.WAKEUP_PAGE, 3, false));
                        PageList.Add(new AlexaCompletePage(EPageID.ALEXA_COMPLETE_PAGE, 4, false));
                        PageList.Add(new OnboardingSetupLaterPage(EPageID.SETUP_LATER_PAGE, 5, false));
                    }
                    else
                    {
                        totalPageNum = 4;
                        PageList.Add(new AlexaCompletePage(EPageID.ALEXA_COMPLETE_PAGE, 3, false));
                        PageList.Add(new OnboardingSetupLaterPage(EPageID.SETUP_LATER_PAGE, 4, false));
                        CommonFunc.SetAOVOnOff(false);
                    }
                    break;

                case "SetupLater":
                    totalPageNum = 1;
                    PageList.Add(new OnboardingSetupLaterPage(EPageID.SETUP_LATER_PAGE, 1, false));
                    break;

                // This Onboarding will be called when Policy revised
                case "REVISED":
                    totalPageNum = 1;
                    // Marks the terms as revised before the terms page is constructed.
                    CommonFunc.IsTermsRevised = true;
                    PageList.Add(new OnboardingTermsAndPolicyPage(EPageID.TERMS_UPDATE_PAGE, 1, true));
                    break;

                case "Passthru":
                    totalPageNum = 1;
                    PageList.Add(new OnboardingWakeUpPage(EPageID.WAKEUP_PAGE, 1, true));
                    // Flags the passthru launch; only the wake-up page is shown.
                    CommonFunc.IsLaunchedByPassthru = true;
                    break;
                default:
                    break;
            }

            // Under SVA the program-wide count is fixed at 2, whatever the list length.
            ProgramControl.TotalPageNum = VConfKeyControl.IsSVA() ? 2 : totalPageNum;
        }

        /// <summary>
        /// Builds the UI of the following page ahead of time, so a later move can animate it in.
        /// Nothing happens if that page is missing or already built.
        /// </summary>
        private void CreateNextPage()
        {
            if (pageIndex + 1 < PageList.Count
                && PageList[pageIndex + 1] != null
                && !PageList[pageIndex + 1].IsUICreated)
            {
                PageList[pageIndex + 1].Create();
            }
            else
            {
                VoiceInstantLogger.Msg("Page index " + (pageIndex + 1) + " is already created");
            }
        }

        /// <summary>
        /// Uses totalPageNum as the bound; for every named onboarding type this equals
        /// PageList.Count.
        /// </summary>
        public void UpdateText()
        {
            for (int i = 0; i < totalPageNum; ++i)
            {
                VoiceInstantLogger.Msg("page num : " + i);
                PageList[i]?.UpdateText();
            }
        }

        /// <summary>
        /// Forwards only when pageIndex points at a non-null page.
        /// </summary>
        public void DoActionBeforeGoToNextPage()
        {
            if (!IsPageIndexValid())
            {
                VoiceInstantLogger.Msg("invalid pageIndex.");
                return;
            }
            PageList[pageIndex]?.DoActionBeforeGoToNextPage();
        }

        /// <summary>
        /// True only at index 0; a skipped first page does not change this.
        /// </summary>
        public bool IsFirstPageShowing()
        {
            return (pageIndex == 0) ? true : false;
        }

        /// <summary>
        /// On the last page, ends the flow. Otherwise, slides the current page out and the next one
        /// in. A skipped next page becomes current and the method recurses. For example, with three
        /// pages where page 1 is skipped, moving from 0 sets pageIndex to 1, the recursion brings
        /// page 2 in, and the indicator jumps from 0 to 2.
        /// </summary>
        public void MoveToNextPage()
        {
            if (!IsPageIndexValid())
            {
                VoiceInstantLogger.Msg("invalid pageIndex.");
                return;
            }

            // A "complete" log is sent for each page passed, skipped pages included, because the
            // recursion repeats this line.
            KPILogger.Instance.SendLogBixbyPage(PageList[pageIndex].PageID, "complete");

            // The last page is judged by totalPageNum, so a skipped final page also ends the flow
            // through the recursion.
            if (pageIndex == totalPageNum - 1)
            {
                VoiceInstantLogger.Msg("Last Page!! Exit app. totlaPageNmu : " + totalPageNum);

                // In the guide view, the window is hidden and the onboarding host is told to
                // advance. The last-page file is then removed, and the controller is destroyed so
                // it can be initialized again.
                if (ProgramControl.IsShowUGOnboardingView())
                {
                    Window.Instance.Hide();
                    MessagePortControl.Instance.SendMsgToOnboarding("GotoNextPage", "");
                    CommonFunc.DeleteFile(OnBoaridngUGFile.LAST_ONBOARDING_PAGE);
                    PageController.Instance.Destroy();
                }
                else
                {
                    ProgramControl.ExitProgram();
                }
            }
            else
            {
                // A page whose UI was never built (such as a skipped one) is not animated out.
                if (PageList[pageIndex].IsUICreated)
                {
                    PageList[pageIndex].MovePage(EPageMoveDirection.MOVE_FROM_CURRENT_TO_PREV);
                }
                else
                {
                    VoiceInstantLogger.Msg("Current page UI is not created");
                }

                if (pageIndex + 1 < PageList.Count
                    && PageList[pageIndex+1] != null)
                {
                    if (!PageList[pageIndex+1].WhetherSkip())
                    {
                        PageList[pageIndex + 1].MovePage(EPageMoveDirection.MOVE_FROM_NEXT_TO_CURRENT);

                    }
                    else
                    {
                        VoiceInstantLogger.Msg("page index :" + (pageIndex + 1) + " is skiped.");
                        pageIndex ++;
                        MoveToNextPage();
                        return;
                    }
                }
                else
                {
                    VoiceInstantLogger.Msg("next page is null.");
                    return;
                }

                // The pre-increment updates pageIndex and passes the new value to the indicator.
                StepIndicatorWidget.Instance.SetCurrentPage(++pageIndex);
            }
        }

        /// <summary>
        /// Mirror of MoveToNextPage, moving backward. At index 0 the flow ends, and a skipped
        /// previous page is stepped over recursively; if that skipped page is page 0, the recursion
        /// exits.
        /// </summary>
        public void MoveToPrevPage()
        {
            if (!IsPageIndexValid())
            {
                VoiceInstantLogger.Msg("invalid pageIndex.");
                return;
            }

            // The log tag depends on position: "exit_app" at the first page, "previous" elsewhere.
            KPILogger.Instance.SendLogBixbyPage(PageList[pageIndex].PageID, (pageIndex == 0) ? "exit_app" : "previous");

            if (pageIndex == 0)
            {
                VoiceInstantLogger.Msg("First Page!! Exit app.");

                if (ProgramControl.IsShowUGOnboardingView())
                {
                    Window.Instance.Hide();
                    // Asks the guide onboarding host to go back a page after this view is hidden.
                    MessagePortControl.Instance.SendMsgToOnboarding("GotoPrevPage", "");
                    CommonFunc.DeleteFile(OnBoaridngUGFile.LAST_ONBOARDING_PAGE);
                    PageController.Instance.Destroy();
                    VoiceInstantLogger.Msg("End.");
                }
                else
                {
                    ProgramControl.ExitProgram();
                }
            }
            else
            {
                if (PageList[pageIndex].IsUICreated)
                {
                    PageList[pageIndex].MovePage(EPageMoveDirection.MOVE_FROM_CURRENT_TO_NEXT);
                }
                else
                {
                    VoiceInstantLogger.Msg("Current page UI is not created");
                }


                if (pageIndex - 1 >= 0
                    && PageList[pageIndex-1] != null)
                {
                    if (!PageList[pageIndex-1].WhetherSkip())
                    {
                        PageList[pageIndex - 1].MovePage(EPageMoveDirection.MOVE_FROM_PREV_TO_CURRENT);
                    }
                    else
                    {
                        --pageIndex;
                        MoveToPrevPage();
                        return;
                    }
                }
                else
                {
                    VoiceInstantLogger.Msg("previous page is null.");
                    return;
                }

                // The pre-decrement updates pageIndex before the indicator is told the new
                // position.
                StepIndicatorWidget.Instance.SetCurrentPage(--pageIndex);
            }
        }

        /// <summary>
        /// The base handler runs first; then only the three navigation events are acted on here.
        /// </summary>
        internal override void OnPageEvent(object sender, EPageEventArgs e)
        {
            base.OnPageEvent(sender, e);

            VoiceInstantLogger.Msg("e.evtID" + e.evtID);
            switch (e.evtID)
            {
                case EPageEventID.PAGE_MOVETOPREV:
                    MoveToPrevPage();
                    break;

                case EPageEventID.PAGE_MOVETONEXT:
                    MoveToNextPage();
                    break;

                case EPageEventID.PAGE_CREATENEXT:
                    CreateNextPage();
                    break;

                default:
                    VoiceInstantLogger.Msg("Not supported page event.");
                    break;
            }
        }

        /// <summary>
        /// Jumps straight to the page with the given ID, outside the normal next and previous
        /// order. pageIndex must already be valid, because it is read before any check. If no page
        /// matches, pageIndex keeps its old value and the page just destroyed is built again. The
        /// step indicator is not updated.
        /// </summary>
        public void ShowSpecialPage(EPageID pageID)
        {
            VoiceInstantLogger.Msg("current pageIndex: " + pageIndex);
            // Captured before teardown so the target page can learn which page it replaced.
            EPageID prefixPageID = PageList[pageIndex].PageID;

            // Popups are cleared before the current page is hidden and destroyed.
            PopUpController.Instance.DestroyAllPopup();
            PageList[pageIndex]?.Hide();
            PageList[pageIndex]?.Destroy();

            for (int i = 0; i < PageList.Count; ++i)
            {
                VoiceInstantLogger.Msg("PageID : " + PageList[i].PageID);
                if (PageList[i].PageID == pageID)
                {
                    pageIndex = i;
                    break;
                }
            }

            VoiceInstantLogger.Msg("pageIndex : " + pageIndex);
            // Create runs before LaunchedBySpecialPage, and Show runs last, so the page is built
            // before it is told its origin and displayed.
            PageList[pageIndex]?.Create();
            PageList[pageIndex]?.LaunchedBySpecialPage(prefixPageID);
            PageList[pageIndex]?.Show();
        }

        /// <summary>
        /// Only key-down of Exit is handled. In the guide view it is ignored; under Bixby it asks
        /// for confirmation through the "SkipBixbySetup" popup; otherwise the program exits. Any
        /// exception is logged and not rethrown.
        /// </summary>
        protected override void OnKeyPressed(object source, Window.KeyEventArgs e)
        {
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    VoiceInstantLogger.Msg("KeyPressedName: " + e.Key.KeyPressedName);
                    if (e.Key.KeyPressedName == "XF86Exit")
                    {
                        if (ProgramControl.IsShowUGOnboardingView())
                        {
                            VoiceInstantLogger.Msg("do nothing.");
                        }
                        else if (VConfKeyControl.IsVABixby())
                        {
                            PopUpController.Instance.ShowPopup("SkipBixbySetup", false);
                        }
                        else
                        {
                            ProgramControl.ExitProgram();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                VoiceInstantLogger.Msg("error : " + exc.Message);
            }
        }

        /// <summary>
        /// The checks run in this order so that the count and element reads never touch a null list
        /// or go out of range.
        /// </summary>
        protected bool IsPageIndexValid()
        {
            VoiceInstantLogger.Msg("page index :" + pageIndex);
            if (PageList == null)
            {
                VoiceInstantLogger.Msg("PageList is null.");
                return false;
            }
            if (pageIndex < 0 || pageIndex >= PageList.Count)
            {
                VoiceInstantLogger.Msg("Invalid pageIndex.");
                return false;
            }
            if (PageList[pageIndex] == null)
            {
                VoiceInstantLogger.Msg("PageList[" + pageIndex + "] is null.");
                return false;
            }
            return true;
        }
    }
}
