/*
 * Renders a fixed-size setup preview card: a vertical box holding a multi-line description and an
 * optional button over a background image, all filled from the entity's UI JSON. Create builds the
 * box and its two children, then runs UpdateView, and each later Update runs UpdateView again with
 * the new entity. Focus events on the plugin are passed on to the button, and the plugin is
 * focusable only when the JSON's extension object carries non-empty button text. Destroy disposes
 * the children before the box that holds them, then hands over to the base.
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
    class VPPreferenceSetupView : ViewPluginBase
    {
        public static readonly string CLASS_ID = "PreferenceSetupView";
        /// <summary>
        /// Returned by Doxygen(); btn_text is read from inside the JSON's extension object.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display preview for setup(ex: SmartThings setup).\n@Required Item : unfocused_bg_icon, title, subtitle\n@Extension : btn_text";
        // 기본 사이즈 정보
        private Layout bgLayout = null;
        private TextBox description = null;
        private ButtonBasicText button = null;
        // 사이즈 정보
        // Landscape Size 아이템 고정사이즈(Title, Description, Layout) 사이즈 정보
        private UnitSize totalSize = new UnitSize(208, 44);
        /// <summary>
        /// Used for the description box, giving it 125 of the card's 208 units of width.
        /// </summary>
        private UnitSize titleSize = new UnitSize(125, 21);
        /// <summary>
        /// Also set as minimum and maximum, so the button keeps 43x9 whatever its label length.
        /// </summary>
        private UnitSize buttonSize = new UnitSize(43, 9);
        // Flags
        private bool needShowButton = true;

        private class ButtonExtension
        {
            /// <summary>
            /// The property name matches the JSON key, so ToObject fills it without mapping.
            /// </summary>
            public string btn_text { get; set; }
        }

        public VPPreferenceSetupView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPPreferenceSetupView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);
 
            // base.Create runs first so MyFluxView exists, and the box must exist before
            // CreateParts adds children to it.
            bgLayout = new Layout(LayoutTypes.VerticalBox)
            {
                UnitSize = totalSize
            };
            // With top padding 6 and gap 3, the 21-high description spans 6–27 and the 9-high
            // button 30–39, inside the 44-unit card.
            bgLayout.LayoutParam.ItemGap = 3;
            bgLayout.LayoutParam.Padding.Left = 5;
            bgLayout.LayoutParam.Padding.Top = 6;
            myView.Add(bgLayout);

            CreateParts();
            UpdateView(entity);
        }

        private void CreateParts()
        {
            // Description
            description = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = titleSize,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_500",
                PointSize = Constant.T32,
                OverflowOption = 2,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin
            };
            // 포커스, 터치 처리하지않도록 설정
            description.InputEnabler[InputType.Touch.ToString()] = false;
            // Touch and tap are both disabled, so the text never takes input.
            description.InputEnabler[InputType.Tap.ToString()] = false;
            bgLayout.Add(description);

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
            // The pattern match skips the overflow change when there is no "Label" element or it
            // is not a TextBox.
            if (button.GetElement("Label") is TextBox tb)
            {
                tb.OverflowOption = 4;
            }
            bgLayout.Add(button);
        }

        private void DestroyParts()
        {
            EraseUtil.DisposeAndErase(ref button);
            EraseUtil.DisposeAndErase(ref description);
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy " + ClassID + " - " + InstanceID);
            // The children are disposed while bgLayout still holds them, and the layout itself
            // goes afterwards.
            DestroyParts();
            EraseUtil.DisposeAndErase(ref bgLayout);
            base.Destroy();
        }

        // SetupPreview에서 사용하는 4개 함수 추가
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
            // Uses the button made in Create, so focus events must come after Create.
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

        private void UpdateView(Entity entity)
        {
            JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
            // Resource
            // 아이템 크기 세팅
            MyFluxView.UnitSize = totalSize;
            bgLayout.UnitSize = totalSize;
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

            // 설명, 
            description.Text = uiJson["subtitle"]?.ToString();
            FSLogger.DebugC("descriptionSize = " + description.UnitSizeWidth + ", " + description.UnitSizeHeight);
            description.UpdateLayout();

            // For example {"extension":{"btn_text":"Start"}} shows a button labelled Start, while
            // a missing extension or {"extension":{}} hides it.
            ButtonExtension btnExt = uiJson["extension"]?.ToObject<ButtonExtension>();
            needShowButton = (btnExt != null && !string.IsNullOrEmpty(btnExt.btn_text));
            if (needShowButton)
            {
                Focusable = true;
                button.Text = btnExt.btn_text;
                button.Show();
                // An update can arrive while the plugin already has focus, so the button's focus
                // is brought in line with it.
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

            bgLayout.UpdateLayout();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            // Returns whatever UpdateView last set, which is totalSize.
            return MyFluxView.UnitSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
