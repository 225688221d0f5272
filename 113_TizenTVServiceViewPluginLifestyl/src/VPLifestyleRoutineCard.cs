/*
 * Builds and refreshes a routine card: a vertical root layout holding a top row (icon, subtitle,
 * switch with state text) and a bottom area (divider, multiline description). Create assembles the
 * component tree, adds it to the FluxView, then calls Update. Update reads subtitle, state,
 * description, checkState and icon URLs from UIJson and pushes them into the components and the
 * icon. OnSelected arms a flag so the next changed state text is spoken through TTS.
 * GetRequiredImageUrls adds the http icon and related-content URLs to the base list, and Destroy
 * disposes the tree leaves first and the root last.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// Define routine lifestyle card element as ViewPlugin
    /// </summary>
    internal class VPLifestyleRoutineCard : LifestyleViewPluginBase
    {
        //////////////////// Variables ////////////////////////
        public static readonly string CLASS_ID = "VPLifestyleRoutineCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle Routine UI Element";
        /// <summary>
        /// Set in UpdateView from the extension object; UpdateImageBasedOnDummy shows iconOn when
        /// checkState is true, otherwise iconOff, after mapping it through
        /// LifestyleDownloadManager.GetPath.
        /// </summary>
        private string iconOn = string.Empty;
        private string iconOff = string.Empty;
        /// <summary>
        /// Nullable because it is assigned from extension?.Value&lt;bool&gt;, which yields null
        /// when extension is missing; every check compares with true, so null counts as unchecked.
        /// </summary>
        private bool? checkState = false;

        private Layout rootLayout1_2; //LayoutTypes.V
        private Layout layout1_2_1; //LayoutTypes.H
        private ImageBox image1_2_1_1; //image
        private Layout layout1_2_1_2; //LayoutTypes.V
        private TextBox text1_2_1_2_1;//text
        private Layout layout1_2_1_2_2; //LayoutTypes.H
        /// <summary>
        /// Checked is set only from UpdateView to mirror checkState; it is made non-focusable in
        /// Create, so it never takes focus away from the card.
        /// </summary>
        private Switch swicthInc;
        private TextBox stateTextInc;
        private Layout layout1_2_2; //LayoutTypes.V
        private Divider divider1_2_2_1;
        private Layout layout1_2_2_2; //LayoutTypes.H
        private TextBox text_des;//text
        /// <summary>
        /// Armed by OnSelected and cleared only after UpdateView queues a TTS announcement, so it
        /// stays armed through updates that leave the state text unchanged.
        /// </summary>
        private bool toggleTag;
        /// <summary>
        /// Recomputed on each access from PortraitMode, so UpdateSize and UnfocusedUnitSize follow
        /// the current orientation.
        /// </summary>
        protected UnitSize unfocusedSize => GUICommonDef.ROUTINE_CARD_SIZE(PortraitMode);
        //////////////////// Functions ////////////////////////
        public VPLifestyleRoutineCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleRoutineCard");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleRoutineCard(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Components are created in nesting order; the digits in each field name follow its path
        /// in the tree (1_2 root, 1_2_1 top row, 1_2_2 bottom area).
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", ClassID, base.InstanceID);
            base.Create(myView, entity);
            FocusLine = FocusLineEffect.UnderLine;

            rootLayout1_2 = new Layout(LayoutTypes.V);
            layout1_2_1 = new Layout(LayoutTypes.H);
            rootLayout1_2.Add(layout1_2_1);

            image1_2_1_1 = new ImageBox();
            ComponentExt.EnableTouch(image1_2_1_1);
            layout1_2_1.Add(image1_2_1_1);

            layout1_2_1_2 = new Layout(LayoutTypes.V);
            layout1_2_1.Add(layout1_2_1_2);

            text1_2_1_2_1 = new TextBox("C_TextBoxSingleLine_01")
            {
                TextWeight = "QuavilorOneUI_600",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            ComponentExt.EnableTouch(text1_2_1_2_1);
            text1_2_1_2_1.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            text1_2_1_2_1.OverflowOption = 4;
            layout1_2_1_2.Add(text1_2_1_2_1);

            layout1_2_1_2_2 = new Layout(LayoutTypes.H);
            layout1_2_1_2_2.LayoutParam.ItemGap = 1;
            layout1_2_1_2.Add(layout1_2_1_2_2);

            swicthInc = new Switch("C_Switch_01")
            {
                Focusable = false
            };
            ComponentExt.EnableTouch(swicthInc);
            layout1_2_1_2_2.Add(swicthInc);

            stateTextInc = new TextBox("C_TextBoxSingleLine_01")
            {
                TextWeight = "QuavilorOneUI_600",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            ComponentExt.EnableTouch(stateTextInc);
            stateTextInc.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            layout1_2_1_2_2.Add(stateTextInc);

            layout1_2_2 = new Layout(LayoutTypes.V);
            rootLayout1_2.Add(layout1_2_2);

            divider1_2_2_1 = new Divider("DividerH")
            {
                UnitSizeHeight = 1,
                CellHorizontalAlignment = Tizen.NUI.HorizontalAlignmentType.Center
            };
            ComponentExt.EnableTouch(divider1_2_2_1);
            divider1_2_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout1_2_2.Add(divider1_2_2_1);

            layout1_2_2_2 = new Layout(LayoutTypes.H);
            layout1_2_2.Add(layout1_2_2_2);

            text_des = new TextBox("C_TextBoxMultiLine_01")
            {
                TextWeight = "QuavilorOneUI_600",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            ComponentExt.EnableTouch(text_des);
            text_des.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            layout1_2_2_2.Add(text_des);

            // Update runs only after the whole tree exists, because UpdateView and
            // UpdateImageBasedOnDummy use every component field without null checks.
            myView.Add(rootLayout1_2);
            Update(entity);
        }

        /// <summary>
        /// Arms toggleTag so that the next UpdateView whose state differs from the text already
        /// shown announces the new state.
        /// </summary>
        public override void OnSelected()
        {
            FSLogger.DebugC(" Lifestyle: OnSelected {%s1} - {%s2}", ClassID, base.InstanceID);
            base.OnSelected();
            toggleTag = true;
        }

        /// <summary>
        /// Moves focus styling to the subtitle text box; the null-conditional call skips it while
        /// that field is null.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            text1_2_1_2_1?.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            text1_2_1_2_1?.KillFocus();
        }

        /// <summary>
        /// Children are disposed before the layouts that hold them, and rootLayout1_2 goes last,
        /// before base.Destroy.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", ClassID, base.InstanceID);

            EraseUtil.DisposeAndEraseComponent(ref text_des);

            EraseUtil.DisposeAndEraseComponent(ref divider1_2_2_1);
            EraseUtil.DisposeAndEraseLayout(ref layout1_2_2_2);
            EraseUtil.DisposeAndEraseLayout(ref layout1_2_2);
            EraseUtil.DisposeAndEraseComponent(ref stateTextInc);
            EraseUtil.DisposeAndEraseComponent(ref swicthInc);
            EraseUtil.DisposeAndEraseLayout(ref layout1_2_1_2_2);
            EraseUtil.DisposeAndEraseComponent(ref text1_2_1_2_1);
            EraseUtil.DisposeAndEraseLayout(ref layout1_2_1_2);
            EraseUtil.DisposeAndEraseComponent(ref image1_2_1_1);
            EraseUtil.DisposeAndEraseLayout(ref layout1_2_1);

            EraseUtil.DisposeAndEraseLayout(ref rootLayout1_2);
            base.Destroy();
        }

        /// <summary>
        /// base.Update runs first; UpdateView reads UIJson instead of its entity argument, so it
        /// depends on the state base.Update leaves.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {%s1} - {%s2}", ClassID, base.InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            try
            {
                // All fields come from UIJson; description, state, checkState and the two icon
                // URLs sit inside the optional "extension" object and become null when it is
                // absent.
                string title = UIJson.Value<string>("title");
                string subtitle = UIJson.Value<string>("subtitle");
                JObject extension = UIJson.Value<JObject>("extension");

                string description = extension?.Value<string>("description");
                string state = extension?.Value<string>("state");
                checkState = extension?.Value<bool>("checkState");
                iconOn = extension?.Value<string>("icon_on");
                iconOff = extension?.Value<string>("icon_off");
                // Speaks only a real change after a selection. Example: shown "Off", new state
                // "On", toggleTag true, so "On" is queued and the flag is cleared. On the first
                // update the text box is still empty, so nothing is spoken.
                if (!string.IsNullOrEmpty(stateTextInc.Text) && stateTextInc.Text != state && toggleTag)
                {
                    // Playback is posted through FSEventManager at normal priority instead of
                    // running inline in the update.
                    FSEventManager.Send<FSEventManager.Object>(o => TtsWrapper.GetInstance().Play(state), null, FSEventManager.Priority.Normal);
                    toggleTag = false;
                }

                // The state comparison above must run before stateTextInc.Text is overwritten
                // here, or it would always see equal strings.
                text1_2_1_2_1.Text = subtitle;
                stateTextInc.Text = state;
                text_des.Text = description;

                // Only an explicit true checks the switch; false and null both uncheck it.
                if (checkState == true)
                {
                    swicthInc.Checked = true;
                }
                else
                {
                    swicthInc.Checked = false;
                }

                // Runs after checkState and the icon fields are set, because it picks iconOn or
                // iconOff from them; the layout pass then applies the new texts and images.
                UpdateImageBasedOnDummy();
                rootLayout1_2.UpdateLayout();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// In dummy mode both rows are hidden with opacity 0 (they keep their layout space), the
        /// background and icon are cleared, and a placeholder colour chip is applied. Otherwise the
        /// rows are shown with the normal chip and real images.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            if (isDummy)
            {
                layout1_2_1.Opacity = 0f;
                layout1_2_2.Opacity = 0f;

                // Assigned only when different, which avoids resetting the image to the same empty
                // value on repeated updates.
                if (string.Empty != rootLayout1_2.BackgroundImage)
                {
                    rootLayout1_2.BackgroundImage = string.Empty;
                }

                if (string.Empty != image1_2_1_1.ResourceUrl)
                {
                    image1_2_1_1.ResourceUrl = string.Empty;
                }

                rootLayout1_2.ThemeBackgroundColorChip = "CC_BG220";
            }
            else
            {
                layout1_2_1.Opacity = 1f;
                layout1_2_2.Opacity = 1f;
                rootLayout1_2.ThemeBackgroundColorChip = "CC_BG200";

                // The background follows focus state; the path is compared before assignment so an
                // unchanged image is not set again.
                string backgroundIcon = Focused ? focusedIcon : unfocusedIcon;
                string localBackgroundIcon = LifestyleDownloadManager.GetInstance().GetPath(backgroundIcon);
                if (localBackgroundIcon != rootLayout1_2.BackgroundImage)
                {
                    rootLayout1_2.BackgroundImage = localBackgroundIcon;
                }

                // Example: checkState true gives iconOn, while false or null gives iconOff. The
                // resolved path is assigned on every call without a comparison.
                string iconImageUrl = checkState == true ? iconOn : iconOff;
                string localIconImageUrl = LifestyleDownloadManager.GetInstance().GetPath(iconImageUrl);
                image1_2_1_1.ResourceUrl = localIconImageUrl;
            }
        }

        /// <summary>
        /// Every size, padding and point size comes from GUICommonDef for the current PortraitMode.
        /// The view and the root layout both get the routine card size, and both bottom layouts
        /// share the bottom area size.
        /// </summary>
        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;

            rootLayout1_2.UnitSize = GUICommonDef.ROUTINE_CARD_SIZE(PortraitMode);
            rootLayout1_2.LayoutParam.Padding.Left = GUICommonDef.ROUTINE_CARD_PADDING_LEFT_RIGHT(PortraitMode);
            rootLayout1_2.LayoutParam.Padding.Right = GUICommonDef.ROUTINE_CARD_PADDING_LEFT_RIGHT(PortraitMode);
            rootLayout1_2.LayoutParam.Padding.Top = GUICommonDef.ROUTINE_CARD_PADDING_TOP(PortraitMode);

            layout1_2_1.UnitSize = GUICommonDef.ROUTINE_TOP_AREA_SIZE(PortraitMode);
            layout1_2_1.LayoutParam.ItemGap = GUICommonDef.ROUTINE_TOP_AREA_ITEM_GAP(PortraitMode);

            image1_2_1_1.UnitSize = GUICommonDef.ROUTINE_ICON_SIZE(PortraitMode);

            layout1_2_1_2.UnitSize = GUICommonDef.ROUTINE_INFO_AREA_SIZE(PortraitMode);
            text1_2_1_2_1.UnitSize = GUICommonDef.ROUTINE_INFO_TIME_SIZE(PortraitMode);
            text1_2_1_2_1.PointSize = GUICommonDef.ROUTINE_INFO_TIME_POINTSIZE(PortraitMode);

            layout1_2_1_2_2.UnitSize = GUICommonDef.ROUTINE_INFO_SWITCH_SIZE(PortraitMode);
            swicthInc.UnitSize = GUICommonDef.ROUTINE_STATE_ICON_SIZE(PortraitMode);
            stateTextInc.UnitSize = GUICommonDef.ROUTINE_STATETEXT_AREA_SIZE(PortraitMode);
            stateTextInc.PointSize = GUICommonDef.ROUTINE_STATETEXT_AREA_POINTSIZE(PortraitMode);

            layout1_2_2.UnitSize = GUICommonDef.ROUTINE_BOTTOM_AREA_SIZE(PortraitMode);
            layout1_2_2_2.UnitSize = GUICommonDef.ROUTINE_BOTTOM_AREA_SIZE(PortraitMode);
            layout1_2_2_2.LayoutParam.Padding.Left = GUICommonDef.ROUTINE_BOTTOM_AREA_PADDING_LEFT(PortraitMode);

            text_des.UnitSize = GUICommonDef.ROUTINE_DES_AREA_SIZE(PortraitMode);
            text_des.PointSize = GUICommonDef.ROUTINE_DES_AREA_POINTSIZE(PortraitMode);
        }

        /// <summary>
        /// The empty list created first is replaced by the base result, so the entries here are
        /// appended to whatever base.GetRequiredImageUrls returns. The URLs are read from UIJson,
        /// not from entity.
        /// </summary>
        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            List<(string, LifeStyleIconTypes)> urlList = new List<(string, LifeStyleIconTypes)>();
            urlList = base.GetRequiredImageUrls(entity);

            // thumbsIcon (related_content_imgs)
            var extension = UIJson.Value<JObject>("extension");
            // These locals shadow the iconOn and iconOff fields, so this method leaves the card's
            // displayed state unchanged.
            var iconOn = extension?.Value<string>("icon_on");
            var iconOff = extension?.Value<string>("icon_off");
            var relatedContentImgUrlList = extension?.Value<JArray>("related_content_imgs");
            // Only strings accepted by StringStartWithHttp are added, all tagged ThumbsIcon, in
            // the order icon_on, icon_off, then related images. Duplicates are not removed.
            if (CommonFunction.StringStartWithHttp(iconOn))
            {
                urlList.Add((iconOn, LifeStyleIconTypes.ThumbsIcon));
            }
            if (CommonFunction.StringStartWithHttp(iconOff))
            {
                urlList.Add((iconOff, LifeStyleIconTypes.ThumbsIcon));
            }
            if (relatedContentImgUrlList != null)
            {
                // Each array element is converted with ToString, and elements that do not start
                // with http are skipped.
                foreach (JToken jToken in relatedContentImgUrlList)
                {
                    var imageUrl = jToken?.ToString();
                    if (CommonFunction.StringStartWithHttp(imageUrl))
                    {
                        urlList.Add((imageUrl, LifeStyleIconTypes.ThumbsIcon));
                    }
                }
            }
            return urlList;
        }
    }
}
