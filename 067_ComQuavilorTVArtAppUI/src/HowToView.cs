/*
 * Shows a full-screen help page: a title, a description, a vertical list of icon-and-text steps
 * and a Close button, all built from a content object that depends on the view type. The content
 * field is only set by the view-info validation override, so building the layouts depends on that
 * check having run first. Showing the view plays one staggered appear animation, moves focus to
 * Close and reads all visible text through text-to-speech. Back, or Return on Close, either
 * switches to the settings view or destroys this view, depending on how it was entered. Dispose
 * detaches the handlers and releases every element the view created.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using System;
    using System.Collections.Generic;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX.Component;
    using Com.Quavilor.TV.ArtApp.DataManagement;
    using Key = Tizen.NUI.Key;
    using HorizontalAlignment = Tizen.NUI.HorizontalAlignment;
    using VerticalAlignment = Tizen.NUI.VerticalAlignment;

    internal sealed class HowToView : TemplateViewBase
    {
        // Body
        private Layout titleLayout;
        private TextBox title;
        private TextBox description;

        private Layout stepsLayout;
        private List<HowToStepLayout> howToSteps;

        // Close
        private ButtonBasicText btnClose;

        private Tizen.NUI.Animation appearAnimation;

        private HowToContent howToContent;

        private HowToInfo howtoInfo;

        private const int IconAnimStartTime = 100;
        private const int TextAnimStartTime = 200;
        private const int StepAnimDuration = 1333;
        private const int StepAnimInterval = 133;

        /// <summary>
        /// Maps each view type that can return to the settings view to the component that should
        /// get focus there. Routine and photo help have no entry, so closing them always destroys
        /// the view.
        /// </summary>
        private readonly Dictionary<ViewTypes, string> SettingViewParamList = new Dictionary<ViewTypes, string>
        {
            { ViewTypes.HowToBackground, SettingTypes.Background.ToString() },
            { ViewTypes.HowToShadow, SettingTypes.ShadowEffect.ToString() }
        };

        protected override string TemplateType => "StackUp1";

        protected override bool FlagReturnableView => true;

        // //////////// Constructor /////////
        public HowToView(HowToViewInfo info, Tizen.NUI.Window uiWindow)
                    : base(info, uiWindow)
        {
            // Without a HowToInfo in UserData the entry type defaults to HomeBrowser, which makes
            // closing destroy the view instead of switching to settings.
            if (info.UserData is HowToInfo)
            {
                howtoInfo = info.UserData as HowToInfo;
                ArtLog.E($"type = {howtoInfo.EnterType}");
            }
            else
            {
                ArtLog.E($"Default Howto Type ");
                howtoInfo = new HowToInfo();
                howtoInfo.EnterType = EnterHowToType.HomeBrowser;
            }

            // A property can't be passed by ref, so the template goes through a local. The root,
            // body and buttons areas are set up in that order, and Update runs only once every
            // item has been added.
            Template template = Template;

            UpdateRootLayout(ref template);
            CreateBodyElement(ref template);
            CreateButtonsElement(ref template);

            Template.Update();

            // The length covers the last step's text fade, which starts at TextAnimStartTime plus
            // one interval per earlier step. With 3 steps: 2*133 + 200 + 1333 = 1799 ms. The
            // title, steps and button fades end at 667 ms, so they fit inside. With no steps the
            // length is still positive: -133 + 200 + 1333 = 1400 ms.
            var endTime = (howToContent.Steps.Count - 1) * StepAnimInterval + TextAnimStartTime + StepAnimDuration;
            appearAnimation = new Tizen.NUI.Animation(endTime)
            {
                DefaultAlphaFunction = GUIDefines.Animation.AlphaFunctionBasic,
                EndAction = Tizen.NUI.Animation.EndActions.StopFinal
            };

            AddCommonEventHandler();
        }

        // ////////////////// Public method ////////////////
        public override void Show()
        {
            base.Show();

            ArtLog.E($"Show [{viewInfo.Type}]");
            // The animation is rebuilt and replayed on every Show, and ContentControl is then told
            // the view became visible.
            StartAppearAnimation();

            UIEventManager.Instance.SendEvent(new ViewStateChangedEventArgs(viewInfo, true), typeof(ContentControl), false);
        }

        public override void Hide()
        {
            base.Hide();
            UIEventManager.Instance.SendEvent(new ViewStateChangedEventArgs(viewInfo, false), typeof(ContentControl), false);
        }

        public override void HideIfReturnableView()
        {
            base.HideIfReturnableView();
            // Returning to or leaving this view goes through Show and Hide, so the state events
            // and the appear animation happen here as well.
            Hide();
        }

        public override bool ShowIfReturnableView()
        {
            base.ShowIfReturnableView();
            Show();
            return true;
        }

        public override void Dispose()
        {
            // A second Dispose call only logs and returns, so nothing is released twice.
            if (Disposed)
            {
                ArtLog.E($"Already disposed");
                return;
            }

            ArtLog.I($"Dispose [{viewInfo.Type}]");

            RemoveCommonEventHandler();

            UIUtil.DisposeAndEraseAni(ref appearAnimation);

            if (howToSteps != null)
            {
                // Each step releases its own children before the step layout itself is disposed.
                for (int i = 0; i < howToSteps.Count; ++i)
                {
                    var stepLayout = howToSteps[i];
                    stepLayout.DisposeChild();
                    UIUtil.DisposeAndErase(ref stepLayout);
                }
                howToSteps.Clear();
                howToSteps = null;
            }

            if (btnClose != null)
            {
                // The key handler is detached before the button is disposed so the button holds no
                // reference back to this view.
                btnClose.KeyEvent -= BtnCloseKeyEventHandler;
            }

            UIUtil.DisposeAndErase(ref btnClose);

            UIUtil.DisposeAndErase(ref title);
            UIUtil.DisposeAndErase(ref description);
            UIUtil.DisposeAndErase(ref stepsLayout);
            UIUtil.DisposeAndErase(ref titleLayout);

            base.Dispose();
        }

        // ////////////////// Protected method ////////////////
        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            // Besides validating, this stores the content for the type in the howToContent field.
            // Any type without content throws ArgumentException.
            if (!TryGetHowToContent(viewInfo.Type, out howToContent))
            {
                throw new ArgumentException($"Invalid ViewTypes. [{viewInfo.Type}]");
            }
        }

        protected override bool TemplateKeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Only key-down events are handled here; releases and other states go straight to the
            // base handler.
            if (e.Key.State != Key.StateType.Down)
            {
                return base.TemplateKeyEventHandler(source, e);
            }

            // While the root layout is hidden, keys are not handled and not passed on. If the root
            // layout is missing, the comparison is false and handling continues.
            if (GetRootLayout()?.Visibility == false)
            {
                return false;
            }

            ArtLog.I("Key : " + e.Key.KeyPressedName);

            if (e.Key.KeyPressedName == Tizen.TV.NUI.KeyNames.Back)
            {
                PopHowToView();
                return true;
            }

            return base.TemplateKeyEventHandler(source, e);
        }

        protected override void TemplateFocusGained(object sender, EventArgs args)
        {
            base.TemplateFocusGained(sender, args);
            // Focus always goes back to the Close button when the template gains focus, since it
            // is the only focusable item here.
            FocusControl.Instance.SetCurrentFocusView(btnClose);
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Always asks for the SimpleText UI status when this view appears.
            appUIStatus = AppUIStatus.SimpleText;
            return true;
        }

        private void UpdateRootLayout<T>(ref T parent) where T : Template
        {
            var rootLayout = parent.GetAreaLayout(RootLayoutName) as RootLayout;
            if (rootLayout != null)
            {
                rootLayout.LayoutParam.ItemGap = 0;
                rootLayout.LayoutParam.MarginAreaPolicy = MarginAreaPolicy.DimBurnIn;
                // The root starts transparent; StartAppearAnimation makes it opaque just before
                // its inner areas fade in.
                rootLayout.Opacity = 0;
            }
        }

        private void CreateBodyElement<T>(ref T parent) where T : Template
        {
            Layout bodyLayout = parent.GetAreaLayout(BodyName);
            if (bodyLayout != null)
            {
                bodyLayout.LayoutParam.Align = Aligns.Center;
                bodyLayout.LayoutParam.ItemGap = 0;
                // The body takes the height left over by its siblings, with a weight of 1.
                bodyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseSiblingResizeWeight;
                bodyLayout.LayoutParam.Weight = 1;
            }

            CreateTitleLayout(ref parent);
            CreateTitle(ref titleLayout);
            CreateDescription(ref titleLayout);

            CreateStepsLayout(ref parent);
            CreateSteps(ref stepsLayout);
        }

        private void CreateTitleLayout<T>(ref T parent) where T : Template
        {
            // The title area stacks the title and description, with a 10-unit top padding and a
            // height that follows its children.
            titleLayout = new Layout(LayoutTypes.Manual)
            {
                Name = "1-3-1",
                UnitSizeHeight = 52,
            };

            titleLayout.LayoutParam.Align = Aligns.Center;
            titleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            titleLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            titleLayout.LayoutParam.ItemGap = 1;
            titleLayout.LayoutParam.Padding.Top = 10;

            parent.AddItem(BodyName, titleLayout);
        }

        private void CreateTitle<T>(ref T parent) where T : Layout
        {
            title = new TextBox(FluxTemplate.CTextBoxSingleLine01)
            {
                Name = "HowTo_Title",
                UnitSize = new UnitSize(199, 11),
                MaximumUnitSize = new UnitSize(199, 11),
                MinimumUnitSize = new UnitSize(109, 11),
                Text = howToContent.Title,
                PointSize = Constant.T60,
                TextWeight = "QuavilorOneUI_700",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = (int)VerticalOverflowOption.End,
            };
            title.ThemeColor["TextColor"].ColorChip = GUIDefines.ColorTheme.CC_Basic1100;
            parent.Add(title);
        }

        private void CreateDescription<T>(ref T parent) where T : Layout
        {
            description = new TextBox(FluxTemplate.CTextBoxMultiLine01)
            {
                Name = "HowTo_Description",
                UnitSize = new UnitSize(199, 30),
                MaximumUnitSize = new UnitSize(199, 30),
                MinimumUnitSize = new UnitSize(109, 30),
                Text = howToContent.Description,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                AutoHorizontalAlignmentEnabled = true,
                VerticalAlign = VerticalAlignment.Top,
            };
            description.ThemeColor["TextColor"].ColorChip = GUIDefines.ColorTheme.CC_Basic180;

            parent.Add(description);
        }

        private void CreateStepsLayout<T>(ref T parent) where T : Template
        {
            // Steps are stacked vertically, one row per step, with a 1-unit gap between rows.
            stepsLayout = new Layout(LayoutTypes.VerticalLinear)
            {
                Name = "1-3-2",
                UnitSizeHeight = 66,
                MaximumUnitSize = new UnitSize(240, StepAnimInterval)
            };

            stepsLayout.LayoutParam.Align = Aligns.Center;
            stepsLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            stepsLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            stepsLayout.LayoutParam.ItemGap = 1;
            stepsLayout.LayoutParam.Rearrange = RearrangeRules.MatchParentSize;

            parent.AddItem(BodyName, stepsLayout);
        }

        private void CreateSteps<T>(ref T parent) where T : Layout
        {
            howToSteps = new List<HowToStepLayout>();
            // One step layout is made per content step, in order, and gets its index. The list
            // keeps them for the animation, the voice guide and Dispose.
            for (int i = 0; i < howToContent.Steps.Count; i++)
            {
                ArtLog.E($" icon path : {howToContent.Steps[i].Icon}, text : {howToContent.Steps[i].Text}");
                HowToStepLayout howToStep = new HowToStepLayout(howToContent.Steps[i].Icon,
                                                                howToContent.Steps[i].Text,
                                                                index: i);
                this.howToSteps.Add(howToStep);
                parent.Add(howToStep);
            }
        }

        private void CreateButtonsElement<T>(ref T parent) where T : Template
        {
            Layout buttonsLayout = parent.GetAreaLayout(ButtonsName);
            if (buttonsLayout != null)
            {
                buttonsLayout.LayoutParam.Align = Aligns.Center;
            }

            CreateCloseButton(ref parent);
        }

        private void CreateCloseButton<T>(ref T parent) where T : Template
        {
            btnClose = new ButtonBasicText(FluxTemplate.CButtonBasicText01, "HowTo_CloseButton")
            {
                Name = "HowTo_CloseButton",
                UnitSize = new UnitSize(39, 9),
                MaximumUnitSize = new UnitSize(39, 9),
                Text = TextResourceHelper.GetText(TextTypes.Close),
                SendKeyInsteadExecute = true,
                Focusable = true
            };

            // The button sends key events instead of executing, so closing happens in
            // BtnCloseKeyEventHandler.
            btnClose.KeyEvent += BtnCloseKeyEventHandler;

            parent.AddItem(ButtonsName, btnClose);
        }

        private bool BtnCloseKeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            ArtLog.I("BtnBack key pressed : " + e.Key.KeyPressedName);
            // Return on key-down closes the view. Other keys return false so they can be handled
            // elsewhere.
            if (e.Key.KeyPressedName == Tizen.TV.NUI.KeyNames.Return)
            {
                PopHowToView();
                return true;
            }

            return false;
        }

        private void PopHowToView()
        {

            // The view switches to StyleAndSettings only when it was entered from StyleSetting and
            // its type is in SettingViewParamList. For example, HowToShadow entered from settings
            // passes focus_comp = the ShadowEffect setting name and focus_item = "howto". Every
            // other case destroys the view.
            if (howtoInfo?.EnterType == EnterHowToType.StyleSetting && SettingViewParamList.TryGetValue(viewInfo.Type, out string focusComponent))
            {
                var paramDict = new Dictionary<string, string>
                {
                    {"focus_comp", focusComponent},
                    {"focus_item", "howto"}
                };
                RequestSwitchView(new SettingViewInfo(ViewTypes.StyleAndSettings, viewInfo.CategoryInfo, viewInfo.ContentInfo, paramDict));
            }
            else
            {
                RequestDestroyView(true);
            }

        }

        private void StartAppearAnimation()
        {
            ArtLog.I("StartAppearAnimation");
            // Clear drops the animators added by an earlier Show, so repeated showings don't stack
            // them.
            appearAnimation.Clear();

            this.titleLayout.Opacity = 0;
            // The title area, steps area and button area each fade from 0 to 1 linearly over 0–667
            // ms.
            appearAnimation.AnimateTo(titleLayout, "Opacity", 1, 0, 500 + 167, GUIDefines.Animation.AlphaFunctionLinear);

            this.stepsLayout.Opacity = 0;
            appearAnimation.AnimateTo(stepsLayout, "Opacity", 1, 0, 500 + 167, GUIDefines.Animation.AlphaFunctionLinear);

            var btnLayout = Template.GetAreaLayout(ButtonsName);
            if (btnLayout != null)
            {
                btnLayout.Opacity = 0;
                appearAnimation.AnimateTo(btnLayout, "Opacity", 1, 0, 500 + 167, GUIDefines.Animation.AlphaFunctionLinear);
            }

            var rootLayout = Template.GetAreaLayout(RootLayoutName) as RootLayout;
            if (rootLayout != null)
            {
                // The root is made opaque at once, so only the inner areas carry the visible fade.
                rootLayout.Opacity = 1;
            }

            int iconAnimStartTime = IconAnimStartTime;
            int textAnimStartTime = TextAnimStartTime;
            // Each icon and text is moved down 5 units at time 0 and then slides back up over 1333
            // ms while fading in. A text starts 100 ms after its icon, and each step starts 133 ms
            // after the one before. For example, the second step's icon runs 233–1566 ms and its
            // text 333–1666 ms.
            foreach (HowToStepLayout step in howToSteps)
            {
                step.StepIcon.Opacity = 0;
                appearAnimation.AnimateBy(step.StepIcon, "UnitPositionY", 5, 0, 0);
                appearAnimation.AnimateBy(step.StepIcon, "UnitPositionY", -5, iconAnimStartTime, iconAnimStartTime + StepAnimDuration);
                appearAnimation.AnimateTo(step.StepIcon, "Opacity", 1, iconAnimStartTime, iconAnimStartTime + StepAnimDuration);

                step.StepText.Opacity = 0;
                appearAnimation.AnimateBy(step.StepText, "UnitPositionY", 5, 0, 0);
                appearAnimation.AnimateBy(step.StepText, "UnitPositionY", -5, textAnimStartTime, textAnimStartTime + StepAnimDuration);
                appearAnimation.AnimateTo(step.StepText, "Opacity", 1, textAnimStartTime, textAnimStartTime + StepAnimDuration);

                iconAnimStartTime += StepAnimInterval;
                textAnimStartTime += StepAnimInterval;
            }

            appearAnimation.Play();

            // Focus moves to Close before the voice guide starts.
            FocusControl.Instance.SetCurrentFocusView(btnClose);

            PlayAppearVoiceGuide();
        }

        private void PlayAppearVoiceGuide()
        {
            // The guide is read in screen order, with " , " between parts: title, description,
            // each step text, the button text and the word for button.
            string voiceGuide = title.Text + " , " + description.Text + " , ";
            foreach (HowToStepLayout step in howToSteps)
            {
                voiceGuide = voiceGuide + step.StepText.Text + " , ";
            }

            voiceGuide = voiceGuide + btnClose.Text + " , " + TextResourceHelper.GetText(TextTypes.Button);

            ArtLog.I(voiceGuide);
            TTSControl.Instance.Play(voiceGuide, false);
        }

        private bool TryGetHowToContent(ViewTypes viewType, out HowToContent howToContent)
        {
            switch (viewType)
            {
                case ViewTypes.HowToBackground:
                    howToContent = new HowToBackground();
                    break;
                case ViewTypes.HowToShadow:
                    howToContent = new AboutShadowEffect();
                    break;
                case ViewTypes.HowToRoutine:
                    howToContent = new HowToRoutine();
                    break;
                case ViewTypes.HowToPhoto:
                    // Photo help depends on the device: the Korea lifestyle type is checked first,
                    // then ambient lux support, and otherwise the ambient photo content is used.
                    if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.KoreaStyle)
                    {
                        howToContent = new HowToSetArtPhoto();
                    }
                    else if (SystemInfoUtil.IsAmbientLuxoSupport)
                    {
                        howToContent = new HowToSetFreeStylePhoto();
                    }
                    else
                    {
                        howToContent = new HowToSetAmbientPhoto();
                    }
                    break;
                default:
                    // Unknown types give null content and false, which makes the validation throw.
                    howToContent = null;
                    return false;
            }
            return true;
        }
    }
}
