/*
 * Builds the skeleton shared by every text tile. A frame root sits at 1, a horizontal row at 1-2
 * holds a selection slot at 1-2-1, and a vertical text column sits at 1-2-3. The line-count
 * subclasses then fill the column from their own constructors. Optional children (ComponentArea,
 * CheckBox, Radio, Switch, ProgressBar) are not built up front. Each is created on first read of
 * its property, at the path that a constructor reserved under a name in ElementName.
 * UpdateTextAlign aligns only the texts that exist, through virtual hooks that the subclasses
 * override.
 */
using System;
using System.ComponentModel;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.Application.Utility;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Uix.Tts;

namespace Tizen.TV.FLUX.Component
{
    public class TextTilePreset : PresetBase
    {
        /// <summary>
        /// Only Start and End are used, as InfoArea's left and right padding (3 each). They are
        /// read during base construction, so a subclass that changes them in its own constructor
        /// does not affect that padding.
        /// </summary>
        internal Tizen.NUI.Extents Padding { get; set; } = new Tizen.NUI.Extents(3, 3, 1, 1);
        /// <summary>
        /// Derived presets overwrite this in their constructors, for example 49x16 for two-line
        /// tiles and 49x20 for three-line tiles.
        /// </summary>
        internal UnitSize DefaultUnitSize { get; set; } = new UnitSize(49, 10);

        internal int ProgressBarUnitHeight { get; set; } = 1;

        internal UnitSize ImageDefaultUnitSize { get; set; } = new UnitSize(7, 7);
        internal UnitSize ImageMinimumUnitSize { get; set; } = new UnitSize(4, 4);

        internal int MainTextHeight { get; set; } = 6;

        internal UnitSize CheckBoxUnitSize { get; set; } = new UnitSize(5, 5);

        internal ImageBox MainImage = null;
        internal TextBox MainText = null;
        internal TextBox SubText1 = null;

        internal Layout MainInfoArea = null;
        internal Layout MainTextLayout = null;
        internal Layout InfoArea = null;

        /// <summary>
        /// These element names are used both when slots are reserved and when the lazy getters look
        /// up their paths in ElementName.
        /// </summary>
        internal string CHECKBOX = "CheckBox";
        internal string CHECKBOXLAYOUT = "CheckBoxLayout";
        internal string PROGRESSBAR = "ProgressBar";
        internal string PROGRESSBARLAYOUT = "ProgressBarLayout";

        private ProgressBar progressBar = null;
        private CheckBox checkBox = null;
        private Radio radio = null;
        private Switch switchButton = null;

        private Component componentArea = null;

        public TextTilePreset()
        {
            Initialize();
        }

        /// <summary>
        /// Clears every cached child reference after the base teardown, including the lazily built
        /// controls.
        /// </summary>
        internal override void Destroy()
        {
            base.Destroy();
            MainImage = null;
            MainText = null;
            SubText1 = null;

            MainInfoArea = null;
            MainTextLayout = null;
            InfoArea = null;
            progressBar = null;
            checkBox = null;
            radio = null;
            switchButton = null;
            componentArea = null;
        }

        /// <summary>
        /// Each text is aligned only if it exists, because SubText1 can be created on demand and
        /// may still be null.
        /// </summary>
        internal virtual void UpdateTextAlign(UIDirection UIDirection)
        {
            if (MainText != null)
            {
                UpdateMainText(UIDirection);
            }

            if (SubText1 != null)
            {
                UpdateSubText1(UIDirection);
            }
        }

        /// <summary>
        /// Empty here. The line-count presets override these hooks to choose Begin or End.
        /// </summary>
        internal virtual void UpdateMainText(UIDirection UIDirection)
        {
        }

        internal virtual void UpdateSubText1(UIDirection UIDirection)
        {
        }

        /// <summary>
        /// Built on first read. The path registered for the ComponentArea name is looked up, a
        /// component is created there, and it is added to the parent. If a preset never reserved
        /// ComponentArea, this getter throws InvalidOperationException instead.
        /// </summary>
        internal Component ComponentArea
        {
            get
            {
                if (componentArea == null)
                {
                    if (!ElementName.TryGetValue("ComponentArea", out string element))
                    {
                        throw new global::System.InvalidOperationException("This preset doesn't incldue ComponentArea");
                    }

                    componentArea = new Component() { EnablePropagateState = false, PressedStateEnabled = true };
                    componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                    componentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                    AddToElementTree(element, componentArea, "ComponentArea");
                    StateUtility.UpdateDisabledOpacityValue(componentArea, Constant.OPACITY_DIM);

                    AddToParent(componentArea);
                }

                return componentArea;
            }
        }

        /// <summary>
        /// CheckBox, Radio and Switch share one slot. Each is inserted first in the CHECKBOXLAYOUT
        /// element (InfoArea) and registered under the CHECKBOX name at the path reserved in
        /// Initialize, 1-2-1. If that element is missing or is not a Layout, the control is still
        /// registered but is placed in no view.
        /// </summary>
        internal CheckBox CheckBox
        {
            get
            {
                if (checkBox == null)
                {
                    checkBox = new CheckBox("C_CheckBox_01", false)
                    {
                        UnitSize = CheckBoxUnitSize,
                        PressedStateEnabled = true
                    };
                    (GetElement(CHECKBOXLAYOUT) as Layout)?.AddToFirst(checkBox);
                    StateUtility.UpdateDisabledOpacityValue(checkBox, Constant.OPACITY_DIM);
                    AddToElementTree(ElementName[CHECKBOX], checkBox, CHECKBOX);
                }

                return checkBox;
            }
        }

        internal Radio Radio
        {
            get
            {
                if (radio == null)
                {
                    radio = new Radio("C_RadioButton_01")
                    {
                        UnitSize = CheckBoxUnitSize,
                        PressedStateEnabled = true
                    };
                    (GetElement(CHECKBOXLAYOUT) as Layout)?.AddToFirst(radio);
                    StateUtility.UpdateDisabledOpacityValue(radio, Constant.OPACITY_DIM);
                    AddToElementTree(ElementName[CHECKBOX], radio, CHECKBOX);
                }

                return radio;
            }
        }

        internal Switch Switch
        {
            get
            {
                if (switchButton == null)
                {
                    switchButton = new Switch("C_Switch_01")
                    {
                        UnitSize = CheckBoxUnitSize,
                        PressedStateEnabled = true
                    };
                    (GetElement(CHECKBOXLAYOUT) as Layout)?.AddToFirst(switchButton);
                    StateUtility.UpdateDisabledOpacityValue(switchButton, Constant.OPACITY_DIM);
                    AddToElementTree(ElementName[CHECKBOX], switchButton, CHECKBOX);
                }

                return switchButton;
            }
        }

        /// <summary>
        /// Appended last to MainInfoArea (the PROGRESSBARLAYOUT alias), one unit high and full
        /// width. It is then registered at the path that each line preset reserved for PROGRESSBAR.
        /// </summary>
        internal ProgressBar ProgressBar
        {
            get
            {
                if (progressBar == null)
                {
                    progressBar = new ProgressBar() { UnitSizeHeight = ProgressBarUnitHeight };
                    progressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    (GetElement(PROGRESSBARLAYOUT) as Layout)?.Add(progressBar);
                    AddToElementTree(ElementName[PROGRESSBAR], progressBar, PROGRESSBAR);
                }

                return progressBar;
            }
        }

        /// <summary>
        /// Runs from the base constructor, before any subclass constructor body. As a result,
        /// subclasses can attach children under 1-2 and 1-2-3 right away.
        /// </summary>
        private void Initialize()
        {
            ThemeBackgroundColorPreset = "CP_Plane200";

            {
                Layout rootLayout = new Layout(LayoutTypes.Frame);
                AddToElementTree("1", rootLayout, "RootLayout");

                // Children are laid out left to right with rearranging off. The selection controls
                // use AddToFirst so that they land before the other children.
                InfoArea = new Layout(LayoutTypes.FlexH);
                InfoArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                InfoArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                InfoArea.LayoutParam.Padding.Left = this.Padding.Start;
                InfoArea.LayoutParam.Padding.Right = this.Padding.End;
                InfoArea.LayoutParam.Align = Aligns.Center;
                InfoArea.LayoutParam.ItemGap = 1;
                InfoArea.LayoutParam.Rearrange = RearrangeRules.Off;

                // Two names for one path: the lazy control getters use CHECKBOXLAYOUT, and other
                // lookups can use InfoArea.
                AddToElementTree("1-2", InfoArea, CHECKBOXLAYOUT);
                AddToElementTree("1-2", InfoArea, "InfoArea");

                // Reserves the selection slot with no view. CheckBox, Radio or Switch fills it on
                // first access.
                AddToElementTree("1-2-1", null, CHECKBOX);
                AddToElementTree("1-2-1", null, "Selection");

                MainInfoArea = new Layout(LayoutTypes.FlexV);
                MainInfoArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                // Shared width with weight 1 gives the text column whatever row width the
                // selection, image or component children do not take.
                MainInfoArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                MainInfoArea.LayoutParam.Weight = 1;
                MainInfoArea.LayoutParam.ItemGap = 0;
                MainInfoArea.LayoutParam.Align = Aligns.Center;

                // The column doubles as the progress bar container, so ProgressBar appends into it
                // under this alias.
                AddToElementTree("1-2-3", MainInfoArea, PROGRESSBARLAYOUT);
                AddToElementTree("1-2-3", MainInfoArea, "MainInfoArea");
            }
        }
    }
}
