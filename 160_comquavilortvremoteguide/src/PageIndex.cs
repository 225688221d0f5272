using System;
using Tizen.NUI;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// This page class defines the UI and overrides the action behaviors of the index page.
    /// </summary>
    /// <see cref="PageBase"/>
    public class PageIndex : PageBase
    {
        /// <summary>
        /// The constructor of the PageIndex class.
        /// </summary>
        /// <param name="config">The index-related page configuration.</param>
        /// <see cref="PageBase"/>
        /// <see cref="PageConfig"/>
        public PageIndex(PageConfig config) : base(config)
        {
        }

        /// <summary>
        /// Creates the UI-related components.
        /// </summary>
        /// <see cref="PageBase"/>
        public override void Create()
        {
            // Do not use GC.Collect(); GC.WaitForPendingFinalizers(); on index page before the destroy process of the page

            base.Create();
        }

        /// <summary>
        /// Checks if UI-related components are ready.
        /// </summary>
        /// <returns>True: The UI-related components are ready.</returns> 
        ///         False: The UI-related components are not ready.</returns>
        /// <see cref="PageBase"/>
        public override bool IsReady()
        {
            // add delay for index page when first enter
            if (mIsFirstEnter)
            {
                mIsFirstEnter = false;
                return false;
            }
            return base.IsReady();
        }

        /// <summary>
        /// Defines the index page's action behavior when a key was pressed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments for the key event.</param>
        /// <see cref="PageBase"/>
        /// <see cref="Tizen.NUI.Window.KeyEventArgs"/>
        public override void OnKeyDown(object sender, Window.KeyEventArgs e)
        {
            // Up from the page buttons returns focus to the grid cell that was last focused.
            if ((e.Key.KeyPressedName == "Up" && mButtonView.PageButtonsFocusFlag == true))
            {
                mButtonView.PageButtonsFocusFlag = false;
                mContainerView.SetFocus(ContainerViewIndex.mCurrentCol, ContainerViewIndex.mCurrentRow);
            }
            if (e.Key.KeyPressedName.Equals("Left")
                || e.Key.KeyPressedName.Equals("Right"))
            {
                // The indicator follows the grid column after the container has moved focus.
                mHeaderView.SetIndicator(ContainerViewIndex.mCurrentCol);
            }

            if (e.Key.KeyPressedName.Equals("XF86Back")
                || e.Key.KeyPressedName.Equals("XF86Exit"))
            {
                // On the index page Back and Exit both close the app; the base handlers are never
                // called.
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    KPILOG.SendKPIEventLog(KPIEventName, KPICategory, "return");
                }
                else if (e.Key.KeyPressedName.Equals("XF86Exit"))
                {
                    KPILOG.SendKPIEventLog(KPIEventName, KPICategory, "exit");
                }

                KPILOG.SendKPIEventCloseLog(KPIEventName, KPICategory, visitedCount);
                EventMediator.Trigger("EVENT_EXIT", 3841);
            }
        }

        /// <summary>
        /// Destroys the UI-related components.
        /// </summary>
        /// <see cref="PageBase"/>
        public override void Destroy()
        {
            Logger.Info("PageIndex Destroy");

            // Should Not call Base.HidePage()
            // Page Conatiner View need to be hidden when page transition finished          
            // DisposeTitleView()/DisposeContainerView() need to do later time
            // Should not Dispose Header View            

            DisposeTemplate();
            // Should not GC manualy                        
        }

        /// <summary>
        /// Shows the UI-related components.
        /// </summary>
        /// <see cref="PageBase"/>
        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Creates the container view on index page.
        /// </summary>
        /// <see cref="ContainerViewIndex"/>
        protected override void CreateContainerView()
        {
            if (mContainerView == null)
            {
                Logger.Info("CreateContainerIndex");
                mContainerView = new ContainerViewIndex(mTemplateLayout);
                mContainerView.Create();
            }
        }

        /// <summary>
        /// Creates the buttons, which are located at the bottom of the screen on the index page.
        /// </summary>
        /// <see cref="ButtonViewIndex"/>
        protected override void CreateButtonView()
        {
            if (mButtonView == null)
            {
                Logger.Info("Create Index Buttons");
                mButtonView = new ButtonViewIndex(mTemplateLayout, ButtonView.ButtonTypeE.CloseApp);
                mButtonView.Create();
            }
        }

        /// <summary>
        /// Overrides while the index page is no interaction with the user within a certain period of time, 
        /// UI will play TTS automatically.
        /// </summary>
        /// <param name="withButton">Has button or not.</param>
        /// <see cref="PageBase"/>
        /// <see cref="TtsWrapper"/>
        /// <see cref="mButtonView"/>
        public override void ComTTSPlay(bool withButton = false)
        {
            base.ComTTSPlay(withButton);
        }

        /// <summary>
        /// Overrides TTS to be triggered by UI in different orders.
        /// </summary>
        /// <see cref="TtsWrapper"/>
        /// <see cref="mButtonView"/>
        /// <see cref="mTitleView"/>
        /// <see cref="mContainerView"/>
        protected override void TTSPlay()
        {
            // Unlike the base, there are no previous/next hints, and a prefix is always spoken.
            string str = "";
            if (mIsFirstPage && mIsFirstEnter)
            {
                str += TextResources.TTS_INDEX_FIRST_ENTRY_PREFIX;
            }
            else
            {
                str += TextResources.TTS_INDEX_PREFIX;
            }

            str += ("," + mTitleView.GetTtsString() + ", " + mContainerView.GetTtsString() + "," + mButtonView.GetTtsString());
            TtsWrapper.Instance.Play(str);
        }
    }
}
