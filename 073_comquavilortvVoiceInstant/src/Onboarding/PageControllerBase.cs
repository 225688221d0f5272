/*
 * Base for onboarding flows that show a list of pages one at a time in the app window. Subclasses
 * fill PageList, totalPageNum and pageMoveDirection, then call Show, which brings the window up,
 * hooks the key handler and chooses the start page. In the user-guide onboarding mode, the start
 * page comes from a saved page id file and pages that ask to be skipped are passed over. Destroy
 * undoes Show: it tears down the pages, drops PageList, unhooks the handler and releases grabbed
 * keys, so PageList must be built again before the next Show. OnKeyPressed and OnPageEvent are
 * virtual and only log here.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using System.IO;
using Window = Tizen.NUI.Window;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;
using static com.quavilor.tv.VoiceInstant.Control.AccessibilityControl;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    public abstract class PageControllerBase
    {
        protected int pageIndex;
        protected int totalPageNum;
        protected EPAGE_MOVE_DIRECTION pageMoveDirection;
        protected List<OnboardingPageBase> PageList;
        protected bool isKeyEventRegistered;


        public virtual void Show()
        {
            VoiceInstantLogger.E ("Raise Window");
            Window.Instance.Raise();
            Window.Instance.Show();

            // Removing before adding keeps a single subscription even if Show runs again while the
            // handler is attached.
            if (isKeyEventRegistered)
            {
                Window.Instance.KeyEvent -= OnKeyPressed;
                Window.Instance.KeyEvent += OnKeyPressed;
            }
            else
            {
                Window.Instance.KeyEvent += OnKeyPressed;
                isKeyEventRegistered = true;
            }

            if (ProgramControl.IsShowUGOnboardingView())
            {

                // The file holds the PageID of the last page seen; OpenOrCreate never creates it
                // here, since its existence is checked first.
                if (CommonFunc.IsFileExist(OnBoaridngUGFile.LAST_ONBOARDING_PAGE))
                {
                    String countStr = null;
                    FileInfo fileInfo = new FileInfo(OnBoaridngUGFile.LAST_ONBOARDING_PAGE);
                    using (FileStream fileStream = fileInfo.Open(FileMode.OpenOrCreate))
                    {
                        using (StreamReader sReader = new StreamReader(fileStream))
                        {
                            countStr = sReader.ReadToEnd();
                        }
                        VoiceInstantLogger.E("countStr : " + countStr);
                    }

                    // With an empty file the start follows the direction, the same as when no file
                    // exists: previous starts at the last page (totalPageNum 5 gives index 4),
                    // otherwise at 0.
                    if (string.IsNullOrEmpty(countStr))
                    {
                        pageIndex = pageMoveDirection == EPAGE_MOVE_DIRECTION.PAGE_MOVE_PREVIOUS ? totalPageNum - 1 : 0;
                    }
                    else
                    {
                        // Compares the text against each PageID. If several match, the last one
                        // wins; if none match, pageIndex keeps its earlier value.
                        for (int i = 0; i < PageList.Count; i++)
                        {
                            VoiceInstantLogger.E("PageID : " + PageList[i].PageID.ToString());
                            if (countStr.Equals(PageList[i].PageID.ToString()))
                            {
                                pageIndex = i;
                            }
                        }
                    }
                    VoiceInstantLogger.E("pageIndex : " + pageIndex.ToString());
                }
                else
                {
                    pageIndex = pageMoveDirection == EPAGE_MOVE_DIRECTION.PAGE_MOVE_PREVIOUS ? totalPageNum - 1 : 0;
                }

                // Steps in the move direction past every page whose WhetherSkip is true; for
                // example, moving previous from index 4 with page 4 skipped lands on 3. At least
                // one page in that direction must not skip.
                while (PageList[pageIndex].WhetherSkip())
                {
                    pageIndex = pageMoveDirection == EPAGE_MOVE_DIRECTION.PAGE_MOVE_PREVIOUS ? pageIndex - 1 : pageIndex + 1;
                }
            }
            
            VoiceInstantLogger.E("pageIndex : " + pageIndex.ToString());
            PageList[pageIndex]?.Create();
            PageList[pageIndex]?.Show();

            // Outside the user-guide mode the window is made opaque here and set back in Destroy,
            // so both mode checks must stay the same.
            if (!ProgramControl.IsShowUGOnboardingView())
            {
                Window.Instance.SetOpaqueState(true);
            }
        }

        /// <summary>
        /// Lowers the window before Destroy, which also drops PageList.
        /// </summary>
        public virtual void Iconified()
        {
            VoiceInstantLogger.E ("Lower window");
            Window.Instance.Lower();
            Destroy();
        }
            
        public virtual void Destroy()
        {
            // DestroyAllPages nulls PageList, so a second Destroy finds no pages to tear down.
            DestroyAllPages();
            if (!ProgramControl.IsShowUGOnboardingView())
            {
                Window.Instance.SetOpaqueState(false);
            }

            if (isKeyEventRegistered)
            {
                Window.Instance.KeyEvent -= OnKeyPressed;
            }
            // Reset even when the handler was not registered, so the next Show subscribes afresh.
            isKeyEventRegistered = false;
            UnRegisterDefaultKey();
        }

        /// <summary>
        /// Builds the first num pages ahead of time; num must not exceed PageList.Count.
        /// </summary>
        protected virtual void CreatePreloadPages(int num)
        {
            VoiceInstantLogger.E("Preload page num : " + num.ToString());
            
            for (int i = 0; i < num; i++)
            {
                VoiceInstantLogger.E("Preload page num : " + i.ToString());
                PageList[i]?.Create();
            }
        }

        protected virtual void DestroyAllPages()
        {
            VoiceInstantLogger.E ("DestroyAllPages");
            if (PageList != null)
            {
                for (int i = 0; i < PageList.Count; i++)
                {
                    // Only pages that built their UI are hidden and destroyed; null entries and
                    // pages never created are just cleared.
                    if (PageList[i]?.IsUICreated == true)
                    {
                        PageList[i].Hide();
                        PageList[i].Destroy();
                    }
                }
                PageList.Clear();
                PageList = null;
            }
        }

        /// <summary>
        /// Grabs the arrow, Return, Back and Exit keys in shared, top-position mode; Destroy
        /// releases the same set through UnRegisterDefaultKey. A failure is logged, and the grabs
        /// after it are skipped.
        /// </summary>
        public virtual void RegisterDefaultKey()
        {
            try{
                TVWindow.GrabKey(Window.Instance, "Up", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.GrabKey(Window.Instance, "Down", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.GrabKey(Window.Instance, "Right", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.GrabKey(Window.Instance, "Left", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.GrabKey(Window.Instance, "Return", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.GrabKey(Window.Instance, "XF86Back", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);

            }catch(Exception e)
            {
                VoiceInstantLogger.E(e.ToString());
            }
           
        }
        /// <summary>
        /// Uses the same keys and modes as RegisterDefaultKey; a failure stops the remaining
        /// releases.
        /// </summary>
        public virtual void UnRegisterDefaultKey()
        {
            try{
                TVWindow.UnGrabKey(Window.Instance, "Up", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.UnGrabKey(Window.Instance, "Down", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.UnGrabKey(Window.Instance, "Right", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.UnGrabKey(Window.Instance, "Left", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.UnGrabKey(Window.Instance, "Return", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.UnGrabKey(Window.Instance, "XF86Back", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);
                TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.GRAB_SHARED | TVKeyGrabModes.GRAB_TOP_POSITION);

            }catch(Exception e)
            {
                VoiceInstantLogger.E(e.ToString());
            }
        }
        internal virtual void OnPageEvent(object sender, EPageEventArgs e)
        {
            VoiceInstantLogger.E ("Event ID : " + e.evtID.ToString() + ", Page ID : " + e.pageID.ToString());
        }

        protected virtual void OnKeyPressed(object source, Window.KeyEventArgs e)
        {
            VoiceInstantLogger.E (string.Format("Key name : {0}, stat : {1}", e.Key.KeyPressedName, e.Key.State));
        }
    }
}
