/*
 * Shows a settings card made of three stacked sections in a vertical root layout: an image tile
 * holding an icon, a pagination dot strip, and two text lines. Update parses the entity's current
 * element UIJson into SettingUIJson and sets both texts. It then finds where the current element
 * sits among the entity's elements to drive the dots. For the icon it uses a static ImageBox when
 * the URL contains webp or svg, and a FrameImageBox frame animation otherwise. Focus changes rerun
 * Update with the stored entity, so the icon swaps between its focused and unfocused forms.
 * Selecting plays the select animation and arms a one-time TTS read of the next changed subtitle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Lifestyle;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    internal class VPLifestyleSettingCard : LifestyleViewPluginBase
    {
        public static readonly string CLASS_ID = "VPLifestyleSettingCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle setting UI Element";
        /// <summary>
        /// Last entity passed to Update, possibly null; the focus handlers replay it.
        /// </summary>
        private Entity entityData =null;
        private FluxAnimation selectAnimation;
        private Layout rootLayout = null, layout1 = null, layout2 = null, layout3 = null;
        private ImageTileBasic imageWrapper = null;
        private ImageBox imgBox = null;
        private FrameImageBox iconImage = null;
        private Pagination pagination = null;
        private TextBox mainTextBox = null;
        private TextBox subTextBox = null;
        /// <summary>
        /// Taken from the extension's "dim" flag in Update and passed to the select animation.
        /// </summary>
        private bool isDim = false;        
        /// <summary>
        /// Set by OnSelected when there are several elements; Update consumes it to speak a changed
        /// subtitle once.
        /// </summary>
        private bool toggleTag = false;
        /// <summary>
        /// Set when the offtimer animation's frame count leaves a remainder after whole 60-frame
        /// loops; the Finished handler plays that remainder.
        /// </summary>
        private bool needPlayAfterFinish = false;
        private SettingUIJson currentData;

        /// <summary>
        /// Pair of (index of current element, element count), feeding the pagination dots; falls
        /// back to (1, 1) when no match was ever found.
        /// </summary>
        private Tuple<int, int> IndexInAllElements {get; set;}

        protected UnitSize unfocusedSize {
            get { return GUICommonDef.SETTING_CARD_SIZE(PortraitMode); }
        }

        public VPLifestyleSettingCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleSettingCard");

            // One animation object is reused for every selection and disposed in Destroy.
            selectAnimation = new FluxAnimation(500);
            selectAnimation.EndAction = Animation.EndActions.StopFinal;
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleSettingCard(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            rootLayout = new Layout(LayoutTypes.VLayout);
            rootLayout.LayoutParam.Align = Aligns.CenterVCenterH;
            rootLayout.LayoutParam.ItemGap = 0;

            // No Need to control rootLayout size
            // BC recommended size is root layout size. So FluxView size is changed rootLayout size.
            myView.Add(rootLayout);

            // Image wrapper
            layout1 = new Layout(LayoutTypes.VLayout);
            layout1.LayoutParam.Padding.Top = GUICommonDef.SETTING_LAYOUT_PADDING_TOP_BOTTOM;
            layout1.LayoutParam.Padding.Bottom = GUICommonDef.SETTING_LAYOUT_PADDING_TOP_BOTTOM;
            layout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layout1.LayoutParam.Align = Aligns.TopVCenterH;
            rootLayout.Add(layout1);

            imageWrapper = new ImageTileBasic("C_ImageTileBasic_03")
            {
                Focusable = false,
            };
            imageWrapper.EnableTouch();
            imageWrapper.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
            layout1.Add(imageWrapper);

            // Pagination
            layout2 = new Layout(LayoutTypes.VLayout);
            layout2.LayoutParam.Padding.Top = GUICommonDef.SETTING_LAYOUT_PADDING_TOP_BOTTOM;
            layout2.LayoutParam.ItemGap = 0;
            layout2.LayoutParam.Align = Aligns.CenterVBottomH;
            layout2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            rootLayout.Add(layout2);

            pagination = new Pagination("C_Pagination_01");
            //temporary fix for prevent pagination tap button
            pagination.EnableTouch();

            pagination.UnitSize = GUICommonDef.SETTING_PAGINATION_SIZE;            
            layout2.Add(pagination);

            // Text Box
            layout3 = new Layout(LayoutTypes.VLayout);
            layout3.LayoutParam.ItemGap = 0;
            layout3.LayoutParam.Padding.Top = GUICommonDef.SETTING_LAYOUT_PADDING_TOP_BOTTOM;
            layout3.LayoutParam.Align = Aligns.CenterVBottomH;
            layout3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            rootLayout.Add(layout3);

            mainTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = GUICommonDef.SETTING_TEXTBOX_SIZE,
                PointSize = Constant.T20,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,                
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 4,
            };
            mainTextBox.EnableTouch();
            mainTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            layout3.Add(mainTextBox);

            subTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = GUICommonDef.SETTING_TEXTBOX_SIZE,
                PointSize = Constant.T16,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,                
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 4,
            };
            subTextBox.EnableTouch();
            subTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            layout3.Add(subTextBox);

            // Update dereferences mainTextBox, pagination, imageWrapper and rootLayout, so it must
            // run after all of them are built.
            Update(entity);
        }

        public override void OnSelected()
        {
            FSLogger.DebugC(" Lifestyle: OnSelected {%s1} - {%s2}", ClassID, InstanceID);
            base.OnSelected();
            GUICommonDef.StartSettingTileAnimation(selectAnimation, imageWrapper, mainTextBox, isDim);
            
            // When IndexInAllElements is null, the lifted comparison is false, so nothing is
            // armed; for example, with 3 elements Item2 is 3 and toggleTag becomes true.
            if (IndexInAllElements?.Item2 > 1)
            {
                toggleTag = true;
            }
        }

        public override void Destroy()
        {
            // Children are disposed before the layouts that hold them, with the root last and the
            // base after that.
            EraseUtil.DisposeAndEraseAni<FluxAnimation>(ref selectAnimation);
            EraseUtil.DisposeAndEraseComponent<ImageBox>(ref imgBox);
            EraseUtil.DisposeAndEraseComponent<FrameImageBox>(ref iconImage);            
            EraseUtil.DisposeAndEraseComponent<Pagination>(ref pagination);
            EraseUtil.DisposeAndEraseComponent<TextBox>(ref mainTextBox);
            EraseUtil.DisposeAndEraseComponent<TextBox>(ref subTextBox);
            EraseUtil.DisposeAndEraseComponent<ImageTileBasic>(ref imageWrapper);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref layout3);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref layout2);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref layout1);            
            EraseUtil.DisposeAndEraseLayout<Layout>(ref rootLayout);
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            // Rerunning Update with the stored entity lets the icon branch, which reads Focused,
            // switch to the focused icon.
            Update(entityData);
            imageWrapper.SetFocus();
            mainTextBox.SetFocus();
            subTextBox.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            Update(entityData);
            imageWrapper.KillFocus();
            mainTextBox.KillFocus();
            subTextBox.KillFocus();
        }

        /// <summary>
        /// The ImageBox is created once and reused; Update detaches it first, and it is reattached
        /// at the end.
        /// </summary>
        private void UpdateImageBox()
        {
            if (null == imgBox)
            {
                imgBox = new ImageBox
                {
                    UnitSize = GUICommonDef.SETTING_IMAGE_ICON_SIZE(PortraitMode),
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center,
                    PositionUsesPivotPoint = true
                };
                imgBox.EnableTouch();
                imgBox.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
            }

            // The focused and unfocused icons come from different UIJson fields.
            if (Focused)
            {
                imgBox.ResourceUrl = currentData.lf_focused_icon;               
                imgBox.SetFocus();
            }
            else
            {
                imgBox.ResourceUrl = currentData.lf_unfocused_icon;
                imgBox.KillFocus();
            }
            imageWrapper.Attach(imgBox);
        }

        /// <summary>
        /// Sets the frame range and loop count for the focused frame animation from the extension
        /// keys. For example, with start 0, end 59 and count 150 on the offtimer file: 0+150-1 =
        /// 149 &gt; 59, so the max frame is 60. The loop count is 149/60 = 2, and 149%60 = 29 &gt;
        /// 0, which arms needPlayAfterFinish. With valid keys on other files, frames run from start
        /// to end once. With no extension, the offtimer file uses frames 60 to 120. With an
        /// extension whose values fail the range check, nothing is changed here.
        /// </summary>
        private void SetFrameProperty()
        {
            if (currentData.extension != null)
            {
                int focusedIconAnimationCount = currentData.extension.Value<int>("focused_icon_animation_count");
                int focusedIconAnimationStartIndex = currentData.extension.Value<int>("focused_icon_animation_start_index");
                int focusedIconAnimationEndIndex = currentData.extension.Value<int>("focused_icon_animation_end_index");
                if (focusedIconAnimationCount >= 1 && focusedIconAnimationStartIndex >= 0 && focusedIconAnimationEndIndex >= focusedIconAnimationStartIndex)
                {
                    if (iconImage.JsonFilePath.Contains("lifestyle_home_option_i_offtimer_On.json"))
                    {
                        // The range is capped at end+1; otherwise it covers exactly count frames
                        // starting at start.
                        int actualEndMaxFrame = focusedIconAnimationStartIndex + focusedIconAnimationCount - 1 > focusedIconAnimationEndIndex ? 
                                focusedIconAnimationEndIndex + 1 : focusedIconAnimationStartIndex + focusedIconAnimationCount - 1;
                        iconImage.SetMinandMaxFrame(focusedIconAnimationStartIndex, actualEndMaxFrame);
                        // A quotient of 0 or 1 gives one loop; for example, a count of 30 gives
                        // 29/60 = 0, so LoopCount is 1 and no follow-up play is armed.
                        iconImage.LoopCount = (focusedIconAnimationCount - 1) / 60 <= 1 ? 1 : (focusedIconAnimationCount - 1) / 60;
                        if ((focusedIconAnimationCount - 1) / 60 >= 1 && (focusedIconAnimationCount - 1) % 60 > 0)
                        {
                            needPlayAfterFinish = true;
                        }
                        return;
                    }
                    
                    needPlayAfterFinish = false;
                    iconImage.LoopCount = 1;    // This is correct. Because the animation count is defined by the index.
                    iconImage.SetMinandMaxFrame(focusedIconAnimationStartIndex, focusedIconAnimationEndIndex);
                    return;
                }
            }
            else if (iconImage.JsonFilePath.Contains("lifestyle_home_option_i_offtimer_On.json"))
            {
                iconImage.SetMinandMaxFrame(60, 120);
            }
        }

        /// <summary>
        /// The FrameImageBox is created once, so the Finished handler is subscribed only once,
        /// however often Update runs.
        /// </summary>
        private void UpdateFrameImageBox()
        {
            if (null == iconImage)
            {
                iconImage = new FrameImageBox
                {
                    UnitSize = GUICommonDef.SETTING_IMAGE_ICON_SIZE(PortraitMode),
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center,
                    PositionUsesPivotPoint = true
                };
                iconImage.EnableTouch();
                iconImage.LiteAnimationOff = false;
                iconImage.Finished += SleepTimerJsonPlayFinished;
            }

            if (Focused)
            {
                // This default can be overridden by SetFrameProperty for the offtimer file.
                iconImage.LoopCount = 1;    // All animations for set up are repeated once.
                iconImage.JsonFilePath = currentData.lf_focused_icon;
                // Must follow setting JsonFilePath, because SetFrameProperty inspects that path.
                SetFrameProperty();
                iconImage.Show();
                iconImage.Play();
                imageWrapper.Attach(iconImage);
            }
            else
            {
                iconImage.JsonFilePath = currentData.lf_unfocused_icon;
                if (currentData.extension != null)
                {
                    // The unfocused icon is shown as a single still frame chosen by the extension,
                    // then playback is stopped.
                    iconImage.CurrentFrameIndex = currentData.extension.Value<int>("unfocused_icon_index");
                }
                FSLogger.DebugC("====>>>>>>> {%d1} ", iconImage.CurrentFrameIndex);
                iconImage.Stop(FrameImageBox.EndActions.Stop);
                imageWrapper.Attach(iconImage);
            }
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);

            // Stored even when it is null or invalid, so later focus changes replay exactly what
            // was last given.
            entityData = entity;

            // On missing or unparsable UIJson, the early returns leave the texts, dots and icon as
            // they were.
            if (entity == null || entity.CurrentElement?.UIJson == null)
            {
                return;
            }

            currentData = JsonConvert.DeserializeObject<SettingUIJson>(entity?.CurrentElement?.UIJson);
            if (currentData == null)
            {
                return;
            }

            // Both icon holders are detached so that only the one chosen below ends up attached to
            // imageWrapper.
            if (imgBox != null)
            {
                imageWrapper.Detach(imgBox);
            }

            if (iconImage != null)
            {
                imageWrapper.Detach(iconImage);
            }
            // Speaks only when there was earlier text (not the first fill), the subtitle actually
            // changed, and a selection armed toggleTag; the flag is cleared so it speaks once.
            if (!string.IsNullOrEmpty(mainTextBox.Text) && mainTextBox.Text != currentData.subtitle && toggleTag)
            {
                TtsWrapper.GetInstance().Play(currentData.subtitle);
                toggleTag = false;
            }
            FSLogger.ErrorC("The value of title [%s1] , subtitle [%s2]", currentData.title, currentData.subtitle);
            //client request to swap main text to title
            mainTextBox.Text = currentData.subtitle;
            subTextBox.Text = currentData.title;
            // The result is kept in IndexInAllElements, which is read right below.
            SetIndexInAllElements(entity.CurrentElement, entity.Elements);

            int numOfElements = IndexInAllElements.Item2;
            int currentIndex = IndexInAllElements.Item1;
            using (new CheckTime($"Dot count = {numOfElements} dot index = {currentIndex}"))
            { 
                // A single element, including the (1, 1) fallback, hides the dots.
                if (numOfElements == 1)
                {
                    pagination.Hide();
                }
                else
                {
                    // A new total resets both the total and the position; otherwise only a changed
                    // position is written, avoiding redundant pagination updates.
                    if (pagination.TotalStep != numOfElements)
                    {
                        pagination.TotalStep = numOfElements;
                        pagination.CurrentStep = currentIndex;
                    } else if (pagination.CurrentStep != currentIndex)
                    {
                        pagination.CurrentStep = currentIndex;
                    }

                    //workaround BC Layout issue
                    pagination.UpdateLayout();
                    if (!pagination.Visibility)
                    {
                        pagination.Show();
                    }
                }
            }

            if (Focused)
            {
                // The choice is a substring test on the URL: webp or svg gives a static ImageBox,
                // and anything else is treated as a frame animation file.
                if (currentData.lf_focused_icon.Contains("webp") || currentData.lf_focused_icon.Contains("svg"))
                {
                    UpdateImageBox();
                }
                else
                {
                    UpdateFrameImageBox();
                }
            }
            else
            {
                if (currentData.lf_unfocused_icon.Contains("webp") || currentData.lf_unfocused_icon.Contains("svg"))
                {
                    UpdateImageBox();
                }
                else
                {
                    UpdateFrameImageBox();
                }
            }
            // A missing extension or missing "dim" key counts as not dimmed.
            isDim = currentData.extension?.Value<bool?>("dim") ?? false;
            // Opacity is written only when it differs: 0.3 when dimmed, 1.0 otherwise.
            if (imageWrapper.Opacity != (isDim ? 0.3f : 1.0f))
            {
                imageWrapper.Opacity = isDim ? 0.3f : 1.0f;
            }
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Runs when the frame animation finishes. If SetFrameProperty armed a follow-up, it plays
        /// the leftover frames once. For example, with count 150 and start 0, it plays frames 0 to
        /// 0+149%60 = 29. The flag is cleared first, so the follow-up happens only once.
        /// </summary>
        private void SleepTimerJsonPlayFinished(object sender, FrameImageBox.FinishedEventArgs e)
        {
            if (needPlayAfterFinish)
            {
                needPlayAfterFinish = false;
                int focusedIconAnimationCount = currentData.extension.Value<int>("focused_icon_animation_count");
                int focusedIconAnimationStartIndex = currentData.extension.Value<int>("focused_icon_animation_start_index");
                iconImage.SetMinandMaxFrame(focusedIconAnimationStartIndex,
                        focusedIconAnimationStartIndex + (focusedIconAnimationCount - 1) % 60);
                iconImage.LoopCount = 1;
                iconImage.Play();
            }
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        /// <summary>
        /// Resizes only the parts that exist, since the icon holders are created lazily; no
        /// relayout is triggered here.
        /// </summary>
        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;
            rootLayout.UnitSize = unfocusedSize;
            imageWrapper.UnitSize = GUICommonDef.SETTING_IMAGE_ICON_SIZE(PortraitMode);
            
            if(iconImage != null)
            {
                iconImage.UnitSize = GUICommonDef.SETTING_IMAGE_ICON_SIZE(PortraitMode);
            }
            if(imgBox != null)
            {
                imgBox.UnitSize = GUICommonDef.SETTING_IMAGE_ICON_SIZE(PortraitMode);
            }
        }

        /// <summary>
        /// Finds the current element in the list by == comparison and stores (index, count); an
        /// empty or null list, or no match, is only logged.
        /// </summary>
        private void SetIndexInAllElements(Element element, IReadOnlyList<Element> entityElements)
        {
            if (entityElements == null || entityElements.Count == 0)
            {
                FSLogger.ErrorC("The entity has no elements, but has current element! element UIJson is {%s1}", element?.UIJson);
            }
            else
            {
                int size = entityElements.Count;
                int i;

                for (i = 0; i < size; i++)
                {
                    if (element == entityElements[i])
                    {
                        IndexInAllElements = Tuple.Create(i, size);
                        break;
                    }
                }

                // The loop reaches size only when no element matched.
                if (i == size)
                {
                    FSLogger.ErrorC("CurrentElement of Entity is not in Elements!");
                }
            }

            // Incase the element is not found
            if (IndexInAllElements == null)
            {
                IndexInAllElements = Tuple.Create(1, 1);
            }
        }

        /// <summary>
        /// Left empty on purpose, so any behaviour the base class has for this call does not run
        /// for this card.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            return;
        }
    }
}
