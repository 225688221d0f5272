/*
 * Drives the wizard's page-to-page navigation over ValidPageList. Forward and backward moves walk
 * the list and pass over pages that WizardPageManager.Skip reports, while a jump goes straight to
 * a named page. Each move clears WizardContext.EnableToMove and records both pages' names, styles
 * and step numbers in WizardContext. It then runs NotifyForDifferStylePageMove, PrepareMotion,
 * ProcessPage, StartMotion and FinishMotion in that order. Moves are re-enabled by the fade-in
 * callback when the target is not native, or directly in FinishMotion when it is; there a
 * two-second timer also holds EnableToMoveForDifferStylePage false until the previous page is
 * hidden.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.Service.Wizard.Core.Utils;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Impl
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812", Justification="WizardAppManager is used through Singleton")]
    internal sealed partial class WizardAppManager
    {
        /// <summary>
        /// Advances to the next page that is not skipped. Example: with ValidPageList [A, B, C, D],
        /// index 1 and context page B, the search starts at 2. If Skip(C) is true it moves to 3 and
        /// shows D; if D is skipped too, the index reaches 4, which equals Count, and the app
        /// exits.
        /// </summary>
        public void GotoNextPage()
        {
            FSLogger.Info();
            
            if (false == IsEnableToMove())
            {
                FSLogger.Error("Doing Page motion.");
                return;
            }

            // Cleared before any index change so that a second call during the motion is rejected
            // by IsEnableToMove; on the exit path below it is never set back.
            Singleton<WizardContext>.GetInstance().EnableToMove = false;
            
            // prevPageindex keeps the page being left; the fade-out callback and the hide timer
            // use it to hide that page.
            prevPageindex = currentPageindex;

            // When the context names a page other than the one at the stored index, the index is
            // re-synced to that name and the search begins at that page itself instead of one past
            // it.
            if (Singleton<WizardContext>.GetInstance().CurrentPageName != ValidPageList[currentPageindex])
            {
                FSLogger.Info("current page name: " + Singleton<WizardContext>.GetInstance().CurrentPageName );
                currentPageindex = ValidPageList.IndexOf(Singleton<WizardContext>.GetInstance().CurrentPageName);
            }
            else
            {
                currentPageindex++;
            }
            
            for ( ; currentPageindex < ValidPageList.Count; currentPageindex  ++)
            {
                FSLogger.Info( string.Format("currentinext: {0}", currentPageindex) );
                if ( Singleton<WizardPageManager>.GetInstance().Skip(ValidPageList[currentPageindex]) == false )
                {
                    FSLogger.Info("Skip false case done");

                    // SetCurrentInfo must run first, because the notify and motion steps that
                    // follow read the styles it stores in WizardContext.
                    SetCurrentInfo(prevPageindex, currentPageindex);

                    NotifyForDifferStylePageMove(currentPageindex, PageMovingDirections.Next);
                    PrepareMotion();

                    ProcessPage(PageMovingDirections.Next);

                    StartMotion();
                    FinishMotion();
                    break;
                }
                FSLogger.Info("skipped.");
            }

            
            // After the loop the index equals Count only when every remaining page was skipped.
            if (currentPageindex >= ValidPageList.Count)
            {
                FSLogger.Error("Last page....ExitApp");
                ExitApp();
            }
            else
            {
                Singleton<WizardViewManager>.GetInstance().UpdateLayout();
            }
            
        }

        
        /// <summary>
        /// Mirror of GotoNextPage, walking toward index 0. Example: with [A, B, C] at index 1 and A
        /// skipped, the index drops to -1. Outside OOBE the app then exits, while in OOBE the index
        /// is restored to 1 and movement is re-enabled, so the wizard stays on B.
        /// </summary>
        public void GotoPrevPage()
        {
            FSLogger.Info();
            if (false == IsEnableToMove())
            {
                FSLogger.Error("Doing Page motion.");
                return;
            }

            Singleton<WizardContext>.GetInstance().EnableToMove = false;

            prevPageindex = currentPageindex;

            if (Singleton<WizardContext>.GetInstance().CurrentPageName != ValidPageList[currentPageindex])
            {
                FSLogger.Info("current page name: " + Singleton<WizardContext>.GetInstance().CurrentPageName);
                currentPageindex = ValidPageList.IndexOf(Singleton<WizardContext>.GetInstance().CurrentPageName);
            }
            else
            {
                currentPageindex--;
            }

            for ( ; 0 <= currentPageindex; currentPageindex --)
            {
                FSLogger.Info( string.Format("currentinext: {0}", currentPageindex) );
                if ( Singleton<WizardPageManager>.GetInstance().Skip(ValidPageList[currentPageindex]) == false )
                {
                    FSLogger.Info("Skip false case done");

                    SetCurrentInfo(prevPageindex, currentPageindex);
                    NotifyForDifferStylePageMove(currentPageindex, PageMovingDirections.Previous);
                    PrepareMotion();

                    ProcessPage(PageMovingDirections.Previous);

                    StartMotion();

                    FinishMotion();
                    break;
                }
                FSLogger.Info("skipped.");
            }            
            
            if (currentPageindex < 0 && Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.OOBE)
            {
                FSLogger.Error("frist page....ExitApp");
                ExitApp();
            }
            else
            {
                if (currentPageindex < 0)
                {
                    // No page was shown, so the old index is put back and EnableToMove is set
                    // again here, since no motion will do it.
                    currentPageindex = prevPageindex;
                    Singleton<WizardContext>.GetInstance().EnableToMove = true;
                }
                Singleton<WizardViewManager>.GetInstance().UpdateLayout();
            }
        }

        /// <summary>
        /// Jumps straight to a named page with PageMovingDirections.Jump; unlike the stepwise moves
        /// it does not consult Skip, so a page that Skip would pass over can still be reached this
        /// way.
        /// </summary>
        public void GotoSpecificPage(string targetPageName)
        {
            FSLogger.Info("GotoSpecificPage : " + targetPageName);

            if (false == IsEnableToMove())
            {
                FSLogger.Error("Doing Page motion.");
                return;
            }

            Singleton<WizardContext>.GetInstance().EnableToMove = false;

            prevPageindex = currentPageindex;

            int nextPageindex = ValidPageList.IndexOf(targetPageName);

            FSLogger.Info(string.Format("prev index: {0} targetIndex: {1}", currentPageindex, nextPageindex));
            // IndexOf returns -1 for an unknown name; movement is re-enabled before returning
            // because no motion will run to restore it.
            if (0 > nextPageindex || ValidPageList.Count <= nextPageindex)
            {
                FSLogger.Error("invalid page...ignore");
                Singleton<WizardContext>.GetInstance().EnableToMove = true;
                
                return;
            }

            currentPageindex = nextPageindex;
            
            FSLogger.Info(string.Format("currentinext: {0}", currentPageindex));

            SetCurrentInfo(prevPageindex, currentPageindex);
            NotifyForDifferStylePageMove(currentPageindex, PageMovingDirections.Jump);
            PrepareMotion();

            ProcessPage(PageMovingDirections.Jump);

            StartMotion();
            FinishMotion();

            Singleton<WizardViewManager>.GetInstance().UpdateLayout();
        }

        public void GotoStartPage()
        {
            FSLogger.Info();
        }

        /// <summary>
        /// Asks the interaction manager to exit, lowers the wizard window, then invokes the
        /// terminate_wizard service with no arguments and no reply callback.
        /// </summary>
        public void ExitApp()
        {
            FSLogger.Info();
            Singleton<WizardInteractionManager>.GetInstance().RequestExit();
            WizardWindowUtil.Lower();
            Singleton<ServiceManager>.GetInstance().InvokeService("terminate_wizard", null, null);
        }

        public void RestructOrderedPage()
        {
            FSLogger.Info();
        }

        public void ControlObject(Components obj, ComponentControls control, string custom = "")
        {
            FSLogger.Info( string.Format("ControlObject...obj:{0}, contro:{1}, custom:{2}",obj, control, custom ) );
            Singleton<WizardViewManager>.GetInstance().ControlObject(obj, control, custom);
        }

        /// <summary>
        /// Only BGMControls.Stop acts, by destroying the background music object; other values are
        /// just logged.
        /// </summary>
        public void ControlBGM(BGMControls control)
        {
            FSLogger.Info( string.Format("ControlBGM : {0}", control) );

            if ( control == BGMControls.Stop )
            {
                Singleton<WizardBackgroundMusic>.GetInstance().Destroy();
            }
        }

        /// <summary>
        /// This method and the three after it only log their arguments; the callback given to
        /// SendPageMessage is never invoked.
        /// </summary>
        public void SendKPILog(string message)
        {
            FSLogger.Info("SendKPILog :" + message);
        }

        public void SendPageMessage(string from, string dest, string message, ServiceManager.ReplyCallback callback = null)
        {
            FSLogger.Info("SendPageMessage..from:" + from + ", dest:" + dest + ", message:" + message);
        }

        public void SendMessageToMobile(string message)
        {
            FSLogger.Info("SendMessageToMobile :" + message);
        }

        public void SetPauseExitStatus(PauseTerminationTypes status)
        {
           FSLogger.Info(string.Format("SetPauseExitStatus :{0}",status));
        }

        /// <summary>
        /// Fade-in completion ends a move to a non-native page: EnableToMove comes back and every
        /// page is told of the change.
        /// </summary>
        private void OnFadeInAniFinished(object sender, global::System.EventArgs e)
        {
            FSLogger.Info("OnFadeInEnd");
            
            Singleton<WizardContext>.GetInstance().EnableToMove = true;

            NotifyPageChangedAll();
        }

        /// <summary>
        /// Fade-out completion swaps the visible pages. The page left is hidden, the step indicator
        /// moves from the before step to the current one, and the target page is shown, both using
        /// the last recorded direction.
        /// </summary>
        private void OnFadeOutAniFinished(object sender, global::System.EventArgs e)
        {
            FSLogger.Info("OnFadeOutEnd");

            // Hiding is skipped when the previous and current indices are equal, so a page that is
            // both the one left and the one shown is not hidden.
            if ( (prevPageindex != currentPageindex) && (prevPageindex >= 0) && (prevPageindex < ValidPageList.Count) )
            {
                Singleton<WizardPageManager>.GetInstance().Hide(ValidPageList[prevPageindex], Singleton<WizardContext>.GetInstance().LastDirection);
            }

            if ( (currentPageindex >= 0) && (currentPageindex < ValidPageList.Count) )
            {
                Singleton<WizardViewManager>.GetInstance().UpdateStepIndicator(
                                Singleton<WizardContext>.GetInstance().BeforeStepNum,
                                Singleton<WizardContext>.GetInstance().BeforePageName,
                                Singleton<WizardContext>.GetInstance().CurrentStepNum,
                                Singleton<WizardContext>.GetInstance().CurrentPageName);
                Singleton<WizardPageManager>.GetInstance().Show(ValidPageList[currentPageindex], Singleton<WizardContext>.GetInstance().LastDirection);
            }
            
        }

        /// <summary>
        /// Resolves the previous and current names from the indices, falling back to an empty
        /// string when an index is outside the list, and passes them, current first, to
        /// PageChangedAll.
        /// </summary>
        private void NotifyPageChangedAll()
        {
            FSLogger.Info();

            string currentPageName = "";
            string prevPageName = "";
            if ( (prevPageindex >= 0) && (prevPageindex < ValidPageList.Count) )
            {
                prevPageName = ValidPageList[prevPageindex];
            }

            if ( (currentPageindex >= 0) && (currentPageindex < ValidPageList.Count) )
            {
                currentPageName = ValidPageList[currentPageindex];
            }
            FSLogger.Info("current style = " + ValidPageStyleList[currentPageName]);
            Singleton<WizardPageManager>.GetInstance().PageChangedAll(currentPageName, prevPageName);
        }

        /// <summary>
        /// The parameters shadow the fields of the same name. Both indices must be valid positions
        /// in ValidPageList, and both names must be keys of the style and step dictionaries, or the
        /// indexers throw.
        /// </summary>
        private void SetCurrentInfo(int prevPageindex, int currentPageindex)
        {
            FSLogger.Info();
            Singleton<WizardContext>.GetInstance().CurrentPageName = ValidPageList[currentPageindex];
            Singleton<WizardContext>.GetInstance().BeforePageName = ValidPageList[prevPageindex];
            Singleton<WizardContext>.GetInstance().CurrentPageIndex = currentPageindex;

            Singleton<WizardContext>.GetInstance().CurrentPageStyle = ValidPageStyleList[ValidPageList[currentPageindex]];
            Singleton<WizardContext>.GetInstance().BeforePageStyle = ValidPageStyleList[ValidPageList[prevPageindex]];

            Singleton<WizardContext>.GetInstance().CurrentStepNum = ValidPageStepNumberList[ValidPageList[currentPageindex]];
            Singleton<WizardContext>.GetInstance().BeforeStepNum = ValidPageStepNumberList[ValidPageList[prevPageindex]];
        }

        /// <summary>
        /// The page change is announced to the interaction manager only when the page being left is
        /// a dotnet page. It reads BeforePageStyle, so SetCurrentInfo has to run first.
        /// </summary>
        private void NotifyForDifferStylePageMove(int currentPageindex, PageMovingDirections dir)
        {
            FSLogger.Info("NotifyForDifferStylePageMove CurrentPageStyle: " + Singleton<WizardContext>.GetInstance().CurrentPageStyle);
            FSLogger.Info("NotifyForDifferStylePageMove BeforePageStyle: " + Singleton<WizardContext>.GetInstance().BeforePageStyle);
            if (WIZARD_STYLE_DOTNET == Singleton<WizardContext>.GetInstance().BeforePageStyle)
            {
                FSLogger.Info(string.Format("Notify page change start for direction:{0}, page name: {1}", dir, ValidPageList[currentPageindex]));
                Singleton<WizardInteractionManager>.GetInstance().NotifyPageChange(ValidPageList[currentPageindex], dir);

                FSLogger.Info(string.Format("Notify page change done for WizardType:{0}", Singleton<WizardContext>.GetInstance().WizardType));
            }
            else
            {
                FSLogger.Info("From the not dotnet page, no need notify move event");
            }
        }

        /// <summary>
        /// InitMotionEvent always receives both fade callbacks, but AddMotionEvent registers them
        /// only when the target page is not native; for a native target, FinishMotion does the
        /// re-enable and notify work itself.
        /// </summary>
        private void PrepareMotion()
        {
            Singleton<WizardViewManager>.GetInstance().InitMotionEvent(OnFadeInAniFinished, OnFadeOutAniFinished);

            FSLogger.Info("PrepareMotion CurrentPageStyle: " + Singleton<WizardContext>.GetInstance().CurrentPageStyle);
            FSLogger.Info("PrepareMotion BeforePageStyle: " + Singleton<WizardContext>.GetInstance().BeforePageStyle);
            if (WIZARD_STYLE_NATIVE == Singleton<WizardContext>.GetInstance().CurrentPageStyle)
            {
                FSLogger.Info("From the any page to native page, no register motion event");
            }
            else
            {
                Singleton<WizardViewManager>.GetInstance().AddMotionEvent(OnFadeInAniFinished, OnFadeOutAniFinished);
                FSLogger.Info("AddMotionEvent");
            }
        }

        /// <summary>
        /// A native-to-native move needs no animation, so only the top content view is switched;
        /// any move involving a non-native page runs the page motion.
        /// </summary>
        private void StartMotion()
        {
            FSLogger.Info("StartMotion CurrentPageStyle: " + Singleton<WizardContext>.GetInstance().CurrentPageStyle);
            FSLogger.Info("StartMotion BeforePageStyle: " + Singleton<WizardContext>.GetInstance().BeforePageStyle);
            if ((WIZARD_STYLE_NATIVE == Singleton<WizardContext>.GetInstance().CurrentPageStyle) 
                && (WIZARD_STYLE_NATIVE == Singleton<WizardContext>.GetInstance().BeforePageStyle))
            {
                FSLogger.Info("From the native page to native page, no need page motion");
                Singleton<WizardViewManager>.GetInstance().SwitchTopContentView();
            }
            else
            {
                FSLogger.Info("StartPageMotion start");
                Singleton<WizardViewManager>.GetInstance().StartPageMotion(true);
                FSLogger.Info("StartPageMotion done");
            }
        }

        /// <summary>
        /// For a native target no fade callbacks were added in PrepareMotion, so movement and the
        /// page-changed notification happen here at once, and the timer delays hiding the page that
        /// was left.
        /// </summary>
        private void FinishMotion()
        {
            FSLogger.Info("FinishMotion CurrentPageStyle: " + Singleton<WizardContext>.GetInstance().CurrentPageStyle);
            FSLogger.Info("FinishMotion BeforePageStyle: " + Singleton<WizardContext>.GetInstance().BeforePageStyle);
            if (WIZARD_STYLE_NATIVE == Singleton<WizardContext>.GetInstance().CurrentPageStyle)
            {
                Singleton<WizardContext>.GetInstance().EnableToMove = true;

                NotifyPageChangedAll();

                FSLogger.Info("Need Wait time to hide motion for dotnet page hiding");

                FinishMotionStartTimer();
            }
            else
            {
                FSLogger.Info("From the any page to dotnot page, already processed with ani finished callback");
            }
        }

        /// <summary>
        /// Prepares the target page with the move direction and stores that direction in
        /// LastDirection, which the fade-out callback and the hide timer pass to Show and Hide.
        /// </summary>
        private void ProcessPage(PageMovingDirections dir)
        {
            FSLogger.Info("ProcessPage CurrentPageName: " + Singleton<WizardContext>.GetInstance().CurrentPageName);
            FSLogger.Info("ProcessPage BeforePageName: " + Singleton<WizardContext>.GetInstance().BeforePageName);

            Singleton<WizardPageManager>.GetInstance().Prepare(Singleton<WizardContext>.GetInstance().CurrentPageName, dir);
            Singleton<WizardContext>.GetInstance().LastDirection = dir;

            // The content view changes from the before page's layout to the current page's; when
            // both names match, the same layout is passed twice.
            Singleton<WizardViewManager>.GetInstance().ChangeContentView(
                Singleton<WizardPageManager>.GetInstance().GetPageLayout(Singleton<WizardContext>.GetInstance().BeforePageName),
                Singleton<WizardPageManager>.GetInstance().GetPageLayout(Singleton<WizardContext>.GetInstance().CurrentPageName));

            FSLogger.Info("currentView opacity init");
            Tizen.TV.FLUX.Component.Layout currentView = Singleton<WizardPageManager>.GetInstance().GetPageLayout(Singleton<WizardContext>.GetInstance().CurrentPageName);
            // GetPageLayout may return null, so the opacity is reset only when a layout exists;
            // the new view starts fully transparent before the motion begins.
            if(null != currentView)
            {
                currentView.Opacity =0.0f;
            }
        }

        /// <summary>
        /// Holds EnableToMoveForDifferStylePage false for 2000 ms, so IsEnableToMove rejects moves
        /// until the previous page has been hidden.
        /// </summary>
        private void FinishMotionStartTimer()
        {
            FSLogger.Info();
            Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage = false;
            
            // A still-pending timer from an earlier move is stopped, unhooked and disposed first,
            // so only one hide is ever pending.
            if(waitDifferStylePageProc)
            {
                waitDifferStylePageProc.Stop();
                waitDifferStylePageProc.Tick -= WaitDifferStyleFinishMotion;
                waitDifferStylePageProc.Dispose();
                waitDifferStylePageProc = null;
            }

            waitDifferStylePageProc = new Timer(2000);
            waitDifferStylePageProc.Tick += WaitDifferStyleFinishMotion;
            waitDifferStylePageProc.Start();
            FSLogger.Info("waitDifferStylePageProc start");
        }

        /// <summary>
        /// Tick handler for the 2000 ms timer: it hides the page that was left if its index is in
        /// range, then lifts the differ-style block.
        /// </summary>
        private bool WaitDifferStyleFinishMotion(object o, global::System.EventArgs args)
        {
            FSLogger.Info();
            if ( (prevPageindex >= 0) && (prevPageindex < ValidPageList.Count) )
            {
                Singleton<WizardPageManager>.GetInstance().Hide(ValidPageList[prevPageindex], Singleton<WizardContext>.GetInstance().LastDirection);
            }
            Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage = true;

            // Returning false stops the timer after this single tick; the field keeps the stopped
            // timer until the next FinishMotionStartTimer disposes it.
            return false;
        }

        /// <summary>
        /// A move is allowed only while both the general flag and the differ-style flag are true.
        /// </summary>
        private bool IsEnableToMove()
        {
            FSLogger.Info( string.Format("EnableToMove {0}",Singleton<WizardContext>.GetInstance().EnableToMove) );
            FSLogger.Info( string.Format("EnableToMoveForDifferStylePage {0}", Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage) );

            return Singleton<WizardContext>.GetInstance().EnableToMove && Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage;
        }
    }
}
