/*
 * Renders a setup preview card in three sizes (landscape, wide window and portrait), showing a
 * title, a multi-line subtitle and an optional centred button over a background image from the
 * entity's UI JSON. Create sizes the view and an outer dummy layout to the slot, nests the
 * south-aligned background box inside it, and then CreateParts adds the title, the subtitle and a
 * button row. Each Update runs UpdateView again. Its UpdateSize step resizes every layer only when
 * the portrait flag has changed since the last call. Focus events are passed on to the button, and
 * the view is focusable only when button text is present.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPSetupPreview : ViewPluginBase
    {
        public static readonly string CLASS_ID = "SetupPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display preview for setup(ex: SmartThings setup).\n@Required Item : unfocused_bg_icon, title, subtitle\n@Extension : btn_text";
        // 기본 사이즈 정보
        private Layout dummyBgLayout = null;
        private Layout bgLayout = null;
        private Layout buttonLayout = null;
        private TextBox title = null;
        private TextBox subtitle = null;
        private ButtonBasicText button = null;
        // Landscape Size 셋업 다음 추천앱 전체 사이즈 정보
        private UnitSize myViewSize = new UnitSize(222, 26);
        /// <summary>
        /// The background box is 18 wider and 17 taller than the view in every mode: 240x43 against
        /// 222x26, 315 against 297, and 180 against 162.
        /// </summary>
        private UnitSize totalSize = new UnitSize(240, 43);
        // Landscape Size 아이템 고정사이즈(Title, Description, Layout) 사이즈 정보
        private UnitSize titleSize = new UnitSize(212, 7);
        private UnitSize subtitleSize = new UnitSize(212, 10);
        /// <summary>
        /// The one button size for all modes, fixed through its minimum and maximum.
        /// </summary>
        private UnitSize buttonSize = new UnitSize(43, 8);
        // Wide Size 셋업 사이즈(Wide 캐리어앱 제외) 정보
        private UnitSize myViewSize_Wide = new UnitSize(297, 26);
        private UnitSize totalSize_Wide = new UnitSize(315, 43);
        // Wide Size 아이템 고정사이즈(Title, Description, Layout) 사이즈 정보
        private UnitSize titleSize_Wide = new UnitSize(287, 7);
        private UnitSize subtitleSize_Wide = new UnitSize(287, 10);
        // Portrait Size 셋업 사이즈 정보
        private UnitSize myViewSize_Portrait = new UnitSize(162, 26);
        private UnitSize totalSize_Portrait = new UnitSize(180, 43);
        // Portrait Size 아이템 고정사이즈(Title, Description, Layout)) 사이즈 정보
        private UnitSize titleSize_Portrait = new UnitSize(152, 7);
        private UnitSize subtitleSize_Portrait = new UnitSize(152, 10);
        // Portrait Flags
        private bool currentPortraitMode = false;
        private bool needShowButton = true;

        private class ButtonExtension
        {
            public string btn_text { get; set; }
        }

        public VPSetupPreview(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPSetupPreview(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Create: " + ClassID + " - " + InstanceID);
            UpdateByRotation = true;
            base.Create(myView, entity);
 
            // Wide Model 에서도 Wide 캐리어앱 제외하고 다른 Model 에서 사용하는 Wide 캐리어앱 전체 고정 사이즈로 설정
            dummyBgLayout = new Layout(LayoutTypes.VerticalBox)
            {
                UnitSize = (Page.CurrentState.IsWideWindow ? myViewSize_Wide : myViewSize)
            };
            // 확장될 수 있으면 캐러셀 Pixel Perfect 구현에 영향을 줌
            MyFluxView.UnitSize = (Page.CurrentState.IsWideWindow ? myViewSize_Wide : myViewSize);
            // 가운데 정렬
            dummyBgLayout.LayoutParam.Align = Aligns.South;
            myView.Add(dummyBgLayout);

            bgLayout = new Layout(LayoutTypes.VerticalBox)
            {
                UnitSize = (Page.CurrentState.IsWideWindow ? totalSize_Wide : totalSize)
            };
            // 그라데이션 정상 출력을 위한 레이아웃 중앙 정렬 설정
            bgLayout.LayoutParam.Align = Aligns.South;
            // Stacked with gaps of 1, the title (7), subtitle (10) and button row (7) come to
            // 7+1+10+1+7 = 26, the view's height.
            bgLayout.LayoutParam.ItemGap = 1;
            dummyBgLayout.Add(bgLayout);
            // The inner layout is updated before the one that holds it.
            bgLayout.UpdateLayout();
            dummyBgLayout.UpdateLayout();

            CreateParts();
            UpdateView(entity);
        }

        private void CreateParts()
        {
            // Title
            title = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = (Page.CurrentState.IsWideWindow ? titleSize_Wide : titleSize),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_700",
                PointSize = Constant.T40,
                OverflowOption = 2,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin
            };
            // 포커스, 터치 처리하지않도록 설정
            title.InputEnabler[InputType.Touch.ToString()] = false;
            // Touch and tap are both disabled, so the text never takes input.
            title.InputEnabler[InputType.Tap.ToString()] = false;
            bgLayout.Add(title);


            // Description
            subtitle = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = (Page.CurrentState.IsWideWindow ? subtitleSize_Wide : subtitleSize),
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_500",
                PointSize = Constant.T24,
                OverflowOption = 2,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };
            // 포커스, 터치 처리하지않도록 설정
            subtitle.InputEnabler[InputType.Touch.ToString()] = false;
            subtitle.InputEnabler[InputType.Tap.ToString()] = false;
            bgLayout.Add(subtitle);

            // Button Layout
            buttonLayout = new Layout(LayoutTypes.VerticalBox)
            {
                Name = "buttonLayout",
                UnitSize = (Page.CurrentState.IsWideWindow ? titleSize_Wide : titleSize)
            };
            // Centres the 43-wide button within the title-wide row.
            buttonLayout.LayoutParam.Align = Aligns.Center;
            bgLayout.Add(buttonLayout);

            // Button
            button = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = buttonSize,
                MinimumUnitSize = buttonSize,
                MaximumUnitSize = buttonSize
            };
            // 포커스, 터치 처리하지않도록 설정
            button.InputEnabler[InputType.Touch.ToString()] = false;
            button.InputEnabler[InputType.Tap.ToString()] = false;
            // Skipped when there is no "Label" element or it is not a TextBox.
            if (button.GetElement("Label") is TextBox tb)
            {
                tb.OverflowOption = 4;
            }
            buttonLayout.Add(button);
            // Lays out the title, subtitle and button row once all three are added.
            bgLayout.UpdateLayout();
        }

        private void DestroyParts()
        {
            // Controls go first, then the layouts that held them.
            EraseUtil.DisposeAndErase(ref button);
            EraseUtil.DisposeAndErase(ref subtitle);
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref bgLayout);
            EraseUtil.DisposeAndErase(ref dummyBgLayout);
            EraseUtil.DisposeAndErase(ref buttonLayout);
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy " + ClassID + " - " + InstanceID);
            DestroyParts();
            EraseUtil.DisposeAndErase(ref bgLayout);
            base.Destroy();
        }

        // SetupPreview에서 사용하는 4개 함수 추가
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
            // Uses the button made in CreateParts, so focus events must come after Create.
            button.SetFocus();
        }
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused " + ClassID + " - " + InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            button.KillFocus();
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateSize()
        {
            // For example, a switch from landscape to portrait sets the view to 162x26, title and
            // button row to 152x7, subtitle to 152x10 and background to 180x43. A repeat call in
            // the same mode does nothing.
            if (currentPortraitMode != PortraitMode)
            {
                currentPortraitMode = PortraitMode;
                // Leaving portrait restores the landscape sizes, or the wide ones in a wide
                // window.
                MyFluxView.UnitSize = (currentPortraitMode ? myViewSize_Portrait : (Page.CurrentState.IsWideWindow ? myViewSize_Wide : myViewSize));
                dummyBgLayout.UnitSize = (currentPortraitMode ? myViewSize_Portrait : (Page.CurrentState.IsWideWindow ? myViewSize_Wide : myViewSize));

                title.UnitSize = currentPortraitMode ? titleSize_Portrait : (Page.CurrentState.IsWideWindow ? titleSize_Wide : titleSize);
                subtitle.UnitSize = currentPortraitMode ? subtitleSize_Portrait : (Page.CurrentState.IsWideWindow ? subtitleSize_Wide : subtitleSize);
                // The button row tracks the title width (152 in portrait, 212 in landscape, 287 in
                // a wide window), and each layout is updated from the inside out.
                buttonLayout.UnitSize = currentPortraitMode ? titleSize_Portrait : (Page.CurrentState.IsWideWindow ? titleSize_Wide : titleSize);
                // The button row is updated first, then bgLayout, then dummyBgLayout.
                buttonLayout.UpdateLayout();

                bgLayout.UnitSize = currentPortraitMode ? totalSize_Portrait : (Page.CurrentState.IsWideWindow ? totalSize_Wide : totalSize);
                bgLayout.UpdateLayout();

                dummyBgLayout.UpdateLayout();
            }
        }

        private void UpdateView(Entity entity)
        {
            // The UI JSON comes from the entity's current element on each update.
            JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
            // Resource
            UpdateSize();
            NoScale = true;

            var imagePath = uiJson["unfocused_bg_icon"]?.ToString();
            // A missing or empty key keeps the current image, and an unchanged path is not
            // assigned again.
            if (!string.IsNullOrEmpty(imagePath))
            {
                if (bgLayout.BackgroundImage != imagePath)
                {
                    FSLogger.DebugC("imagePath = " + imagePath);
                    bgLayout.BackgroundImage = imagePath;
                }
            }

            // 앱이름, 설명, 
            title.Text = uiJson["title"]?.ToString();
            // Each text box is laid out again straight after its text changes, since the length of
            // the text can change how it fits.
            title.UpdateLayout();
            subtitle.Text = uiJson["subtitle"]?.ToString();
            subtitle.UpdateLayout();
            ButtonExtension btnExt = uiJson["extension"]?.ToObject<ButtonExtension>();
            // For example {"extension":{"btn_text":"Start"}} shows a button labelled Start, while
            // a missing extension or an empty btn_text hides it.
            needShowButton = (btnExt != null && !string.IsNullOrEmpty(btnExt.btn_text));
            if (needShowButton)
            {
                Focusable = true;
                button.Text = btnExt.btn_text;
                button.Show();
                // An update can arrive while the view already has focus, so the button's focus is
                // brought in line with it.
                if (Focused)
                {
                    button.SetFocus();
                }
                else
                {
                    button.KillFocus();
                }
            }
            else
            {
                // Without a button the card cannot take focus at all.
                Focusable = false;
                button.Hide();
            }

            // A final pass so the shown or hidden button and the new text are reflected in the
            // stack.
            bgLayout.UpdateLayout();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            // Reports the portrait, wide or landscape size, matching the size set on the view.
            return currentPortraitMode ? myViewSize_Portrait : (Page.CurrentState.IsWideWindow ? myViewSize_Wide : myViewSize);
        }

        /// <summary>
        /// Returns the same descriptor text as the preference setup view.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
