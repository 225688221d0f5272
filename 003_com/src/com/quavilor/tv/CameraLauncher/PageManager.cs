/*
 * Routes application lifecycle and page events from EventMediator to the main page and the
 * first-time-experience (FTE) page. curPage records which page is in front. Every main-page update
 * is dropped while the FTE page is current, and promotion updates reach the FTE page only while it
 * is current. The main page is created once in the constructor, while the FTE page is created on
 * show and destroyed on hide. Termination destroys both pages and removes each of the nine
 * handlers the constructor registers.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Multimedia.Aifw.Api;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.CameraLauncher
{
    internal class PageManager
    {
        private MainPage mainPage = null;
        private FirstTimeExperiencePage firstTimeExperiencePage = null;
        /// <summary>
        /// Starts on the main page; only the FTE show and hide handlers change it.
        /// </summary>
        private PAGE_TYPE curPage = PAGE_TYPE.MAIN_PAGE;
        

        public PageManager()
        {
            mainPage = new MainPage();
            Tizen.Log.Info("CameraLauncher" , string.Format("PageManager. Create - {0}", GetHashCode()));
            EventMediator.On("ON_RESUME_APPLICAION", OnResumeApplication);
            EventMediator.On("ON_PALSE_APPLICAION", OnPauseApplication);
            EventMediator.On("ON_TERMINATE_APPLICAION", OnTerminateApplication);            
            EventMediator.On("SHOW_FIRST_TIME_EXPERIENCE_PAGE", OnShowFistTimeExpetiencePage);
            EventMediator.On("HIDE_FIRST_TIME_EXPERIENCE_PAGE", OnHideFistTimeExpetiencePage);            
            EventMediator.On("MAIN_PAGE_HIDE_POPUP", OnMainPageHidePopup);            
            EventMediator.On("MAIN_PAGE_UPDATE_CAMERA_VIEW", OnMainPageUpdateCameraView);            
            EventMediator.On("MAIN_PAGE_UPDATE_NO_CAMERA_VIEW", OnMainPageUpdateNoCameraView);            
            EventMediator.On("FTE_PAGE_UPDATE_WITH_PROMOTIN_DATA", OnFTEPageUpdateWithPromotionData);

        }
        /// <summary>
        /// Resume refreshes the main page from the current camera state, then logs a custom boolean
        /// read from system config.
        /// </summary>
        private void OnResumeApplication(System.Object obj)
        {
            Tizen.Log.Info("CameraLauncher", "updateMainPage");
            updateMainPage();
            Tizen.Log.Info("CameraLauncher", string.Format("Pogo FMS Key is: {0}", Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/cx_core.pogo_pin_support")));
        }
        private void OnPauseApplication(System.Object obj)
        {
            Tizen.Log.Info("CameraLauncher", "mainPage?.Pause()");
            mainPage?.Pause();
        }
        private void OnTerminateApplication(System.Object obj)
        {
            Tizen.Log.Info("CameraLauncher", "PageManager. OnTerminateApplication");
            // The main page's own teardown runs before its reference is released; the removals
            // below mirror the constructor's registrations one for one.
            mainPage?.DestoryView();
            Utils.DestroyView <MainPage>(ref this.mainPage);
            Utils.DestroyView<FirstTimeExperiencePage>(ref this.firstTimeExperiencePage);
            EventMediator.Remove("ON_RESUME_APPLICAION", OnResumeApplication);
            EventMediator.Remove("ON_PALSE_APPLICAION", OnPauseApplication);
            EventMediator.Remove("ON_TERMINATE_APPLICAION", OnTerminateApplication);
            EventMediator.Remove("SHOW_FIRST_TIME_EXPERIENCE_PAGE", OnShowFistTimeExpetiencePage);
            EventMediator.Remove("HIDE_FIRST_TIME_EXPERIENCE_PAGE", OnHideFistTimeExpetiencePage);
            EventMediator.Remove("MAIN_PAGE_HIDE_POPUP", OnMainPageHidePopup);
            EventMediator.Remove("MAIN_PAGE_UPDATE_CAMERA_VIEW", OnMainPageUpdateCameraView);
            EventMediator.Remove("MAIN_PAGE_UPDATE_NO_CAMERA_VIEW", OnMainPageUpdateNoCameraView);
            EventMediator.Remove("FTE_PAGE_UPDATE_WITH_PROMOTIN_DATA", OnFTEPageUpdateWithPromotionData);
        }

        private void OnShowFistTimeExpetiencePage(System.Object obj)
        {
            // Without ready promotion data the request is ignored: no page is made and curPage
            // stays unchanged.
            if (!Singleton<PromotionDatas>.GetInstance().IsDataReady())
            {
                return;
            }  
            if (null == firstTimeExperiencePage)
            {
                firstTimeExperiencePage = new FirstTimeExperiencePage();
            }
            this.firstTimeExperiencePage?.Show();
            // Set after Show so main-page updates are dropped while the FTE page is in front;
            // focus then moves to the FTE close button.
            curPage = PAGE_TYPE.FTE_PAGE;
            EventMediator.Trigger("SET_FOCUS_ON_CLOSE_BUTTON_IN_FTE_PAGE", null);
        }

        private void OnHideFistTimeExpetiencePage(System.Object obj)
        {
            // The FTE page is destroyed, not hidden, so the next show builds a new one. curPage
            // must be MAIN_PAGE before updateMainPage, which checks it. The foot-focus event fires
            // after UpdateRoot's own default-focus choice, so it decides the final focus.
            firstTimeExperiencePage?.Destroy();
            firstTimeExperiencePage=null;
            curPage = PAGE_TYPE.MAIN_PAGE;
            updateMainPage();
            EventMediator.Trigger("SET_FOCUS_ON_FOOT_LAYOUT_IN_MAIN_PAGE", null);
        }

        private void OnMainPageHidePopup(System.Object obj)
        {
            if (curPage == PAGE_TYPE.MAIN_PAGE)
            {
                mainPage?.HidePopup();
            }
        }
        private void OnMainPageUpdateCameraView(System.Object obj)
        {
            if(curPage == PAGE_TYPE.MAIN_PAGE)
            {
                mainPage?.UpdateRoot(true);
            }
        }
        private void OnMainPageUpdateNoCameraView(System.Object obj)
       { 
           if(curPage == PAGE_TYPE.MAIN_PAGE)
           {
               mainPage?.UpdateRoot(false);
           }
       }
       private void OnFTEPageUpdateWithPromotionData(System.Object obj)
       {
           if (PAGE_TYPE.FTE_PAGE == curPage)
           {
               // Reached only while curPage is FTE_PAGE, which is set only after the page has been
               // created.
               firstTimeExperiencePage.updatePageWithPromotionData();
           }
       }
        /// <summary>
        /// cameraExist comes from CheckFirstCameraSupportAndConnect: true shows the preview, false
        /// the no-camera view; nothing happens while the FTE page is current.
        /// </summary>
        private void updateMainPage()
        {
            if (curPage == PAGE_TYPE.MAIN_PAGE)
            {
                if (Singleton<CameraDatas>.GetInstance().CheckFirstCameraSupportAndConnect())
                {
                    mainPage?.UpdateRoot(true);
                }
                else
                {
                    mainPage?.UpdateRoot(false);
                }
            }
            
        }
    }
}
