/*
 * Builds and refreshes a setup preview tile: a background image, a title and subtitle on the left,
 * and an optional text button on the right. Create nests four layouts (an outer container, a
 * horizontal background row, a vertical text column and a button column). CreateParts then fills
 * the columns, and UpdateView applies the entity's UI JSON. Update reruns UpdateView for each new
 * entity, and focus changes are passed on to the button. Whether the button is shown, and whether
 * the tile is focusable at all, depends only on extra_data.btn_text being non-empty.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display preview for setup(ex: SmartThings setup).
    /// @Required Item : unfocused_bg_icon, title, subtitle
    /// @Extension : btn_text
    /// </summary>
    internal class VPMVSetupPreview : ViewPluginBase
    {
        public static readonly string CLASS_ID = "MVSetupPreview";

        public static readonly string DOXYGEN =
            "This ViewPlugin is used to display preview for setup(ex: SmartThings setup).\n" +
            "@Required Item : unfocused_bg_icon, title, subtitle\n" +
            "@Extension : btn_text";

        /// <summary>
        /// Layout tree built in Create: dummyBgLayout holds bgLayout, which holds textLayout and
        /// then btnLayout, so the text column comes first in the horizontal row.
        /// </summary>
        private Layout dummyBgLayout = null;
        private Layout bgLayout = null;
        private Layout textLayout = null;
        private Layout btnLayout = null;

        private TextBox title = null;
        private TextBox subtitle = null;
        private ButtonBasicText button = null;

        /// <summary>
        /// Width check: bgLayout's left padding, text column, item gap and button column add up to
        /// 15 + 140 + 12 + 43 = 210, the width of myViewSize. In the text column, title 7 + gap 2 +
        /// subtitle 12 = 21, which fits the column height of 24.
        /// </summary>
        private UnitSize myViewSize = new UnitSize(210, 26);
        private UnitSize totalSize = new UnitSize(228, 43);
        private UnitSize textLayoutSize = new UnitSize(140, 24);
        private UnitSize btnLayoutSize = new UnitSize(43, 24);
        private UnitSize titleSize = new UnitSize(140, 7);
        private UnitSize subtitleSize = new UnitSize(140, 12);
        private UnitSize buttonSize = new UnitSize(43, 9);

        private bool needShowButton = true;

        public VPMVSetupPreview(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPMVSetupPreview(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Order matters: the layouts must exist before CreateParts adds controls into textLayout
        /// and btnLayout, and the controls must exist before UpdateView writes text and visibility
        /// into them.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);

            // for focus effect position
            dummyBgLayout = new Layout(LayoutTypes.Absolute)
            {
                UnitSize = myViewSize,
            };
            dummyBgLayout.LayoutParam.Align = Aligns.Center;
            myView.Add(dummyBgLayout);

            bgLayout = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = totalSize,
            };
            bgLayout.LayoutParam.Padding.Left = 15;
            bgLayout.LayoutParam.Padding.Top = 10;
            bgLayout.LayoutParam.ItemGap = 12;
            bgLayout.LayoutParam.Align = Aligns.Left;
            dummyBgLayout.Add(bgLayout);

            textLayout = new Layout(LayoutTypes.Vertical)
            {
                UnitSize = textLayoutSize,
            };
            textLayout.LayoutParam.Align = Aligns.HCenter;
            textLayout.LayoutParam.ItemGap = 2;
            bgLayout.Add(textLayout);

            btnLayout = new Layout(LayoutTypes.Absolute)
            {
                UnitSize = btnLayoutSize,
            };
            btnLayout.LayoutParam.Align = Aligns.Bottom;
            bgLayout.Add(btnLayout);

            bgLayout.UpdateLayout();
            dummyBgLayout.UpdateLayout();

            CreateParts();
            UpdateView(entity);
        }

        private void CreateParts()
        {
            title = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = titleSize,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_700",
                PointSize = Constant.T40,
                OverflowOption = 2,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            textLayout.Add(title);

            subtitle = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = subtitleSize,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_500",
                PointSize = Constant.T28,
                OverflowOption = 2,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            textLayout.Add(subtitle);

            button = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = buttonSize,
                MinimumUnitSize = buttonSize,
                MaximumUnitSize = buttonSize,
            };

            // Adjusts the label only when the button exposes a TextBox element named Label;
            // otherwise the label keeps its default overflow setting.
            if (button.GetElement("Label") is TextBox label)
            {
                label.OverflowOption = 4;
            }

            btnLayout.Add(button);
            btnLayout.UpdateLayout();
            bgLayout.UpdateLayout();
        }

        /// <summary>
        /// Disposes children before their containers, innermost first, and each call takes the
        /// field by ref.
        /// </summary>
        private void DestroyParts()
        {
            EraseUtil.DisposeAndErase(ref button);
            EraseUtil.DisposeAndErase(ref subtitle);
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref btnLayout);
            EraseUtil.DisposeAndErase(ref textLayout);
            EraseUtil.DisposeAndErase(ref bgLayout);
            EraseUtil.DisposeAndErase(ref dummyBgLayout);
        }

        /// <summary>
        /// Unfocuses first, without marking the tile selected, while the button still exists,
        /// because OnUnfocused calls KillFocus on it and DestroyParts disposes it.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            this.OnUnfocused(false, true);

            DestroyParts();
            EraseUtil.DisposeAndErase(ref bgLayout);
            base.Destroy();
        }

        /// <summary>
        /// Requires Create to have run, since button is used without a null check; after the base
        /// handler, focus is passed on to the button.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            button.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);

            button.KillFocus();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);

            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            // The null-conditional chain gives no fallback, so a missing entity, element or UIJson
            // reaches Parse as null.
            var json = JObject.Parse(entity?.CurrentElement?.UIJson);

            // Every update reapplies the fixed sizes and NoScale, so sizes changed elsewhere are
            // reset here.
            MyFluxView.UnitSize = myViewSize;
            bgLayout.UnitSize = totalSize;
            NoScale = true;

            var imagePath = json["unfocused_bg_icon"]?.ToString();
            // An empty or absent unfocused_bg_icon keeps the previous background, and an unchanged
            // path is not assigned again.
            if (!string.IsNullOrEmpty(imagePath) && bgLayout.BackgroundImage != imagePath)
            {
                FSLogger.Debug("imagePath = " + imagePath);
                bgLayout.BackgroundImage = imagePath;
            }

            // A missing title or subtitle key sets the text to null rather than keeping the old
            // value.
            title.Text = json["title"]?.ToString();
            title.UpdateLayout();
            subtitle.Text = json["subtitle"]?.ToString();
            subtitle.UpdateLayout();

            // extra_data is mapped onto ButtonExtension by property name. For example,
            // {"btn_text":"Start"} shows the button with that label and makes the tile focusable,
            // while an absent extra_data or an empty btn_text hides the button and makes the tile
            // unfocusable.
            var extension = json["extra_data"]?.ToObject<ButtonExtension>();
            needShowButton = extension != null && !string.IsNullOrEmpty(extension.btn_text);

            if (needShowButton)
            {
                Focusable = true;

                button.Text = extension.btn_text;
                button.Show();

                // The button's focus follows the tile's current focus, since an update can arrive
                // whether or not the tile is focused.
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
                Focusable = false;
                button.Hide();
            }

            bgLayout.UpdateLayout();
        }

        /// <summary>
        /// Reports the size UpdateView set, which is 210 x 26 units after each update, not the
        /// larger 228 x 43 background.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return MyFluxView.UnitSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Target for extra_data deserialization; the property keeps the JSON key's name, btn_text,
        /// so the default name matching finds it.
        /// </summary>
        private class ButtonExtension
        {
            public string btn_text { get; set; }
        }
    }
}
