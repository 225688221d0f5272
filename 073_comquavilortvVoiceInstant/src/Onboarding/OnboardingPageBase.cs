/*
 * Base class for onboarding pages. It builds a FLUX template whose named areas (TOP, NECK, BODY,
 * SKIN, BUTTONS) are sized by page ID, and it disposes them again. MovePage drives the lifecycle:
 * a page becoming current runs Create then Show, and a page leaving runs Hide then Destroy. Create
 * registers a voice-language callback outside China AI mode and builds the layout; Destroy
 * unregisters it under the same check and disposes the UI. A language change resets the
 * text-resource culture and calls UpdateText so subclasses can refresh their strings.
 */
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using VoiceInstantTextResources;
using System.IO;
using Tizen.Uix.VoiceControl;
using System.Globalization;
using com.quavilor.tv.VoiceInstant.Widget;
using com.quavilor.tv.VoiceInstant.Common;
using Tizen.NUI;
using Tizen.TV.Device.Terms;
using com.quavilor.tv.VoiceInstant.Control;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    /// <summary>
    /// Event payload pairing an event ID with the page ID it concerns.
    /// </summary>
    public class EPageEventArgs : EventArgs
    {
        public EPageEventID evtID;
        public EPageID      pageID;
    }

    public abstract class OnboardingPageBase
    {
        protected Template  template            = null;
        protected RootLayout mainLayout          = null;
        /// <summary>
        /// Area layouts fetched in CreateLayout: 1_1 is TOP, 1_2 NECK, 1_3 BODY, 1_4 SKIN (only
        /// fetched for the TType1 template) and 1_5 BUTTONS; each stays null if the template lacks
        /// that area.
        /// </summary>
        protected Layout     layout_1_1          = null;
        protected Layout     layout_1_2          = null;
        protected Layout     layout_1_3          = null;
        protected Layout     layout_1_4          = null;
        protected Layout     layout_1_5          = null;
        protected StepIndicator pagination       = null;
        protected int        opacity;
        protected int        pageStep;
        protected bool       isUICreated;
        protected bool       isUIShowing;
        protected bool       isUIDestroyed;

        /// <summary>
        /// Applied to the template only in Show; CreateLayout always starts with the background
        /// disabled.
        /// </summary>
        protected bool       isBackgroundShow    = true;

        /// <summary>
        /// Stays NONE and launchedBySpecialPage stays false unless LaunchedBySpecialPage is called;
        /// nothing here clears them afterwards.
        /// </summary>
        protected EPageID   previousPageID = EPageID.NONE;
        protected bool      launchedBySpecialPage;
        /// <summary>
        /// Recorded by MovePage before it calls Create or Destroy, so overrides of those methods
        /// can read the current direction.
        /// </summary>
        protected EPageMoveDirection pageMoveDirection;

        /// <summary>
        /// Template name handed to the Template constructor, so it must be set before CreateLayout
        /// runs; it must also be non-null, because CreateLayout calls Equals on it.
        /// </summary>
        protected string templateType = "StackUp1";

        protected const string RootLayout_STR = "RootLayout";

        protected const string TOP_STR       = "TOP";
        protected const string NECK_STR      = "NECK";
        protected const string BODY_STR      = "BODY";
        protected const string SKIN_STR      = "SKIN";
        protected const string BUTTONS_STR   = "BUTTONS";

        public bool IsUICreated
        {
            get { return isUICreated; }
            set{ isUICreated = value; }
        }
        public bool IsUIShowing
        {
            get { return isUIShowing; }
            set{ isUIShowing = value; }
        }
        public string TemplateType
        {
            get{ return templateType;}
            set{ templateType = value;}
        }

        /// <summary>
        /// Selects the per-page sizes in CreateLayout and is the text written by
        /// SetMaintainLastOnboardingPageID.
        /// </summary>
        public EPageID PageID;
        
        /// <summary>
        /// Only stores settings; no UI exists until Create is called.
        /// </summary>
        public OnboardingPageBase(EPageID id, int step, bool bIsBackgroundShow)
        {
            this.PageID         = id;
            this.pageStep       = step;
            this.isBackgroundShow = bIsBackgroundShow;
            opacity             = 1;
        }

        /// <summary>
        /// The created flag is set before the layout is built, and the callback is registered only
        /// outside China AI mode, matching the check in Destroy.
        /// </summary>
        public virtual void Create()
        {
            VoiceInstantLogger.I(this.PageID.ToString() + " UI is Created");
            this.isUICreated = true;

            if(!FMSInfoControl.IsChinaAIMode())
            {
                VoiceLanguage.RegisterCallback(VoiceControlClient_CurrentLanguageChanged);
            }

            this.CreateLayout();
        }

        /// <summary>
        /// The base answer is false; subclasses override it to report that their page should be
        /// skipped.
        /// </summary>
        public virtual bool WhetherSkip()
        {
            return false;
        }

        /// <summary>
        /// Sets a flag that nothing in this class resets, so it stays true for the lifetime of the
        /// page object.
        /// </summary>
        public void LaunchedBySpecialPage(EPageID ePreviousPageID)
        {
            launchedBySpecialPage = true;
            previousPageID = ePreviousPageID;
        }

        /// <summary>
        /// Builds the template on the window's default layer, then sizes each area that exists;
        /// areas the template lacks are skipped.
        /// </summary>
        public virtual void CreateLayout()
        {
            // The background starts disabled; Show enables it according to isBackgroundShow.
            this.template = new Template(Window.Instance.GetDefaultLayer(), this.templateType);
            this.template.BackgroundEnabled = false;
            this.mainLayout = this.template.GetAreaLayout(RootLayout_STR) as RootLayout;
            if (mainLayout != null)
            {
                this.mainLayout.Name = "PageRootLayout";
            }

            this.layout_1_1 = this.template.GetAreaLayout(TOP_STR);
            if(layout_1_1 != null)
            {
                // TOP fills the parent width at 13 units of height and holds the shared
                // step-indicator widget, which Show adds again.
                layout_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                layout_1_1.UnitSizeHeight = 13;
            }
            this.template.AddItem(TOP_STR, StepIndicatorWidget.Instance.GetObject());

            this.layout_1_2 = this.template.GetAreaLayout(NECK_STR);
            if (layout_1_2 != null)
            {
                // NECK starts at 37 units and is bottom-aligned; the switch overrides this per
                // page, and pages not listed keep 37 with no extra top padding. For example,
                // WAKEUP_PAGE ends at 39 units with a top padding of 5.
                this.layout_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToChild;
                this.layout_1_2.UnitSizeHeight = 37;

                this.layout_1_2.LayoutParam.Align = Aligns.BottomCenter;

                switch (this.PageID)
                {
                    case (EPageID.INITIAL_SETUP_PAGE):
                    case (EPageID.SETUP_LATER_PAGE):
                        this.layout_1_2.UnitSizeHeight = 27;
                        this.layout_1_2.LayoutParam.Padding.Top = 5;
                        break;
                    case (EPageID.WAKEUP_PAGE):
                        this.layout_1_2.UnitSizeHeight = 39;
                        this.layout_1_2.LayoutParam.Padding.Top = 5;
                        break;
                    case (EPageID.COMPLETE_PAGE):
                        this.layout_1_2.UnitSizeHeight = 27;
                        this.layout_1_2.LayoutParam.Padding.Top = 5;
                        break;
                    case (EPageID.TERMS_UPDATE_PAGE):
                        this.layout_1_2.UnitSizeHeight = 37;
                        this.layout_1_2.LayoutParam.Padding.Top = 5;
                        break;
                    case (EPageID.ALEXA_SIGNIN_PAGE):
                        this.layout_1_2.UnitSizeHeight = 42;
                        this.layout_1_2.LayoutParam.Padding.Top = 5;
                        break;
                    case (EPageID.ALEXA_SIGNIN_SUCCESS_PAGE):
                        this.layout_1_2.UnitSizeHeight = 39;
                        this.layout_1_2.LayoutParam.Padding.Top = 5;
                        break;
                    case (EPageID.ALEXA_COMPLETE_PAGE):
                        this.layout_1_2.UnitSizeHeight = 27;
                        this.layout_1_2.LayoutParam.Padding.Top = 5;
                        break;
                    default:
                        break;
                }
            }
            this.layout_1_3 = this.template.GetAreaLayout(BODY_STR);
            if(layout_1_3 != null)
            {
                // No default height is set for BODY, so pages not listed keep the template's own
                // size. ALEXA_SIGNIN_PAGE is the only page here that also fixes the width (91
                // units), and WAKEUP_PAGE is the only listed page that leaves the top padding
                // unchanged.
                this.layout_1_3.LayoutParam.Align = Aligns.BottomCenter;

                switch (this.PageID)
                {
                    case (EPageID.INITIAL_SETUP_PAGE):
                        this.layout_1_3.UnitSizeHeight = 78;
                        this.layout_1_3.LayoutParam.Padding.Top = 4;
                        this.layout_1_3.LayoutParam.ItemGap = 0;
                        break;
                    case (EPageID.SETUP_LATER_PAGE):
                        this.layout_1_3.UnitSizeHeight = 78;
                        this.layout_1_3.LayoutParam.Padding.Top = 2;
                        this.layout_1_3.LayoutParam.ItemGap = 3;
                        break;
                    case (EPageID.WAKEUP_PAGE):
                        this.layout_1_3.UnitSizeHeight = 66;
                        this.layout_1_3.LayoutParam.ItemGap = 0;
                        break;
                    case (EPageID.COMPLETE_PAGE):
                        this.layout_1_3.UnitSizeHeight = 77;
                        this.layout_1_3.LayoutParam.Padding.Top = 2;
                        this.layout_1_3.LayoutParam.ItemGap = 2;
                        break;
                    case (EPageID.TERMS_UPDATE_PAGE):
                        this.layout_1_3.UnitSizeHeight = 68;
                        this.layout_1_3.LayoutParam.Padding.Top = 2;
                        this.layout_1_3.LayoutParam.ItemGap = 2;
                        break;
                    case (EPageID.ALEXA_SIGNIN_PAGE):
                        this.layout_1_3.UnitSizeWidth = 91;
                        this.layout_1_3.UnitSizeHeight = 63;
                        break;
                    case (EPageID.ALEXA_SIGNIN_SUCCESS_PAGE):
                        this.layout_1_3.UnitSizeHeight = 83;
                        this.layout_1_3.LayoutParam.Padding.Top = 8;
                        break;
                    case (EPageID.ALEXA_COMPLETE_PAGE):
                        this.layout_1_3.UnitSizeHeight = 78;
                        this.layout_1_3.LayoutParam.Padding.Top = 13;
                        this.layout_1_3.LayoutParam.ItemGap = 7;
                        break;
                    default:
                        break;
                }
            }

            // SKIN is fetched only for the TType1 template; for other templates layout_1_4 keeps
            // its prior value.
            if (templateType.Equals("TType1"))
            {
                this.layout_1_4 = this.template.GetAreaLayout(SKIN_STR);
                if (layout_1_4 != null)
                {
                    this.layout_1_4.Name = "layout_1_4";
                    this.layout_1_4.UnitSizeWidth = 127;
                    this.layout_1_4.UnitSizeHeight = 63;
                }
            }

            this.layout_1_5 = this.template.GetAreaLayout(BUTTONS_STR);
            if(layout_1_5!= null)
            {
                this.layout_1_5.Name = "layout_1_5";
                // BUTTONS keeps a fixed height of 17 units while stretching to the full width.
                this.layout_1_5.UnitSizeHeight = 17;
                this.layout_1_5.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                this.layout_1_5.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            }
        }

        /// <summary>
        /// Clears the created flag and unregisters the language callback before the views are
        /// disposed, so UpdateText cannot run against disposed layouts through this callback.
        /// </summary>
        public virtual void Destroy()
        {
            this.isUICreated = false;

            if (!FMSInfoControl.IsChinaAIMode())
            {
                VoiceLanguage.UnRegisterCallback(VoiceControlClient_CurrentLanguageChanged);
            }

            this.DestroyUI();
        }

        /// <summary>
        /// During OOBE, FileMode.Create overwrites the file, so it holds only the current page name
        /// (for example "WAKEUP_PAGE"). Outside OOBE the file is deleted instead. Disposing the
        /// writer flushes the text.
        /// </summary>
        public void SetMaintainLastOnboardingPageID()
        {
            if (CommonFunc.IsOOBE())
            {
                FileInfo fInfo = new FileInfo(OnBoaridngUGFile.LAST_ONBOARDING_PAGE);
                using (FileStream fs = fInfo.Open(FileMode.Create))
                {
                    using (StreamWriter streamWriter = new StreamWriter(fs))
                    {
                        streamWriter.Write(this.PageID.ToString());
                    }
                }
            }
            else
            {
                CommonFunc.DeleteFile(OnBoaridngUGFile.LAST_ONBOARDING_PAGE);
            }
        }

        /// <summary>
        /// Disposes the area layouts from BUTTONS back to TOP, then the root layout, and the
        /// template last. Each field is passed by reference to the helper.
        /// </summary>
        public virtual void DestroyUI()
        {
            VoiceInstantLogger.I("Destroy UI " + this.PageID.ToString());

            CommonFunc.DisposeAndErase<Tizen.TV.FLUX.Component.Layout>(ref this.layout_1_5);
            CommonFunc.DisposeAndErase<Tizen.TV.FLUX.Component.Layout>(ref this.layout_1_4);
            CommonFunc.DisposeAndErase<Tizen.TV.FLUX.Component.Layout>(ref this.layout_1_3);
            CommonFunc.DisposeAndErase<Tizen.TV.FLUX.Component.Layout>(ref this.layout_1_2);
            CommonFunc.DisposeAndErase<Tizen.TV.FLUX.Component.Layout>(ref this.layout_1_1);
            CommonFunc.DisposeAndErase<Tizen.TV.FLUX.Component.RootLayout>(ref this.mainLayout);

            if (template != null)
            {
                template.Dispose();
                template = null;
            }

            this.isUIDestroyed = true;

            VoiceInstantLogger.I("End");
        }

        /// <summary>
        /// Does nothing beyond setting the showing flag if the template was never created.
        /// Otherwise it re-adds the step indicator to TOP, applies the background flag and
        /// refreshes the template before showing the root layout.
        /// </summary>
        public virtual void Show()
        {
            VoiceInstantLogger.E("Show");
            this.isUIShowing = true;
            if (this.template != null)
            {
                this.template.AddItem(TOP_STR, StepIndicatorWidget.Instance.GetObject());
                this.template.BackgroundEnabled = this.isBackgroundShow;
                // When no reversal is needed, the root layout is forced to left-to-right and stops
                // inheriting direction; when reversal is needed, it keeps its inherited direction.
                if ((this.mainLayout != null) && (!CommonFunc.IsNeedReverse()))
                {
                    VoiceInstantLogger.E("not need reverse.");
                    mainLayout.UIDirection = UIDirection.LTR;
                    mainLayout.InheritUIDirection = false;
                }
                this.template.Update();
                this.mainLayout?.Show();
            }
        }

        /// <summary>
        /// Only clears the flag; the views remain in place until Destroy disposes them.
        /// </summary>
        public virtual void Hide()
        {
            VoiceInstantLogger.E("Hide");
            this.isUIShowing = false;
        }

        /// <summary>
        /// Hook for subclasses to reload their strings; the language-change callback calls it after
        /// switching the culture.
        /// </summary>
        public virtual void UpdateText()
        {
            VoiceInstantLogger.E("UpdateText");
        }

        /// <summary>
        /// Hook called before moving on; the base version only logs.
        /// </summary>
        public virtual void DoActionBeforeGoToNextPage()
        {
            VoiceInstantLogger.E("DoActionBeforeGoToNextPage");
        }

        /// <summary>
        /// Arriving from either neighbour builds and shows the page, and leaving in either
        /// direction hides and destroys it, so a page's UI exists only while it is current. Other
        /// values only record the direction.
        /// </summary>
        public virtual void MovePage(EPageMoveDirection dir)
        {
            VoiceInstantLogger.E("Move page, dir : " + dir.ToString());
            this.pageMoveDirection = dir;

            switch (dir)
            {
            case EPageMoveDirection.MOVE_FROM_NEXT_TO_CURRENT:
                this.Create();
                this.Show();
                break;
            case EPageMoveDirection.MOVE_FROM_CURRENT_TO_PREV:
                this.Hide();
                this.Destroy();
                break;
            case EPageMoveDirection.MOVE_FROM_PREV_TO_CURRENT:
                this.Create();
                this.Show();
                break;
            case EPageMoveDirection.MOVE_FROM_CURRENT_TO_NEXT:
                this.Hide();
                this.Destroy();
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Converts the current Tizen voice locale to a .NET culture name, then sets it as the
        /// shared resource culture. An unrecognized name makes the CultureInfo constructor throw
        /// before UpdateText runs.
        /// </summary>
        protected void VoiceControlClient_CurrentLanguageChanged(object sender, CurrentLanguageChangedEventArgs e)
        {
            VoiceInstantLogger.E("VoiceControlClient_CurrentLanguageChanged");
            string culture = LanguageUtil.ConvertTizenLocaleToDotnetLocale(VoiceLanguage.GetVoiceLanguage());
            VoiceInstantLogger.E("ToDotnetLocale : {" + culture + "}");
            VoiceInstantTextResources.TextResources.Resources.Culture = new CultureInfo(culture);
            UpdateText();
        }

        /// <summary>
        /// Each call returns a new text box that the caller must place and dispose. Its width may
        /// shrink from 208 to 119 units while the height stays fixed at 18, and the text is centred
        /// both ways.
        /// </summary>
        protected Tizen.TV.FLUX.Component.TextBox CreateTitleTextBox()
        {
            Tizen.TV.FLUX.Component.TextBox textBox = new Tizen.TV.FLUX.Component.TextBox("C_TextBoxMultiLine_01");
            textBox.UnitSize = new UnitSize(208, 18);
            textBox.MinimumUnitSize = new UnitSize(119, 18);
            textBox.MaximumUnitSize = new UnitSize(208, 18);
            textBox.HorizontalAlign = HorizontalAlignment.Center;
            textBox.VerticalAlign = VerticalAlignment.Center;
            textBox.PointSize = Constant.T60;
            textBox.TextWeight = "QuavilorOneUI_700";
            textBox.OverflowOption = 2;
            return textBox;
        }
    }
}
