/*
 * Builds the one-line text tile. A horizontal row at 1-2-3-1 holds the marquee MainText and, once
 * created, SubText1 beside it. A progress slot sits at 1-2-3-2 below that row. ComponentArea and
 * AdditionalInfo are reserved at 1-2-4, after the text column rather than inside it. SubText1 is
 * not built in the constructor: it appears when EnableSubTextCreateOnDemand is set to false or
 * when SubText1R is first read, and only if the name SubText1 is already registered.
 */
using Tizen.NUI;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component
{
    public class TextTileSingleLinePresetBase : TextTilePreset
    {
        public TextTileSingleLinePresetBase()
        {
            {
                {
                    MainTextLayout = new Layout(LayoutTypes.FlexH);

                    MainTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    // Uses the base MainTextHeight of 6, because no subclass value has been
                    // assigned yet at this point.
                    MainTextLayout.UnitSizeHeight = MainTextHeight;
                    MainTextLayout.LayoutParam.Rearrange = RearrangeRules.Off;
                    AddToElementTree("1-2-3-1", MainTextLayout, "MainTextLayout");
                }

                AddToElementTree("1-2-3-2", null, PROGRESSBAR);
                AddToElementTree("1-2-3-2", null, "ProgressInfo");

                {
                    MainText = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Begin);

                    // Shared width with weight 1, so MainText splits the row with SubText1 by
                    // weight once SubText1 exists.
                    MainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                    MainText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                    MainText.LayoutParam.Weight = 1;
                    MainText.OverflowOption = TextBox.OverflowOptions.Marquee;
                    MainText.State.ChangeStatePropertyValueInternal(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
                    MainText.State.ChangeStatePropertyValueInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");

                    AddToElementTree("1-2-3-1-1", MainText, "MainText");
                }

                // Unlike the two- and three-line tiles, the component slot sits in the outer row
                // at 1-2-4, to the right of the whole text column.
                AddToElementTree("1-2-4", null, "ComponentArea");
                AddToElementTree("1-2-4", null, "AdditionalInfo");
            }
        }

        /// <summary>
        /// Only false has an effect, creating SubText1 at once. True leaves creation to the first
        /// read of SubText1R.
        /// </summary>
        internal bool EnableSubTextCreateOnDemand
        {
            set
            {
                if (!value)
                {
                    CreateSubText1();
                }
            }
        }

        /// <summary>
        /// Returns SubText1, building it first if needed. It can still be null when CreateSubText1
        /// returns early.
        /// </summary>
        internal TextBox SubText1R
        {
            get
            {
                if (SubText1 == null)
                {
                    CreateSubText1();
                }

                return SubText1;
            }
        }

        internal override void Destroy()
        {
            base.Destroy();
        }

        internal override void UpdateMainText(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                MainText.HorizontalAlign = HorizontalAlignment.Begin;
            }
            else
            {
                MainText.HorizontalAlign = HorizontalAlignment.End;
            }
        }

        /// <summary>
        /// Reversed from MainText: when the original settings are kept, SubText1 goes to End, and
        /// any other direction puts it at Begin.
        /// </summary>
        internal override void UpdateSubText1(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                SubText1.HorizontalAlign = HorizontalAlignment.End;
            }
            else
            {
                SubText1.HorizontalAlign = HorizontalAlignment.Begin;
            }
        }

        private void CreateSubText1()
        {
            // The name must already be registered in ElementName. Otherwise nothing is created and
            // SubText1 stays null.
            if (!ElementName.ContainsKey("SubText1"))
            {
                return;
            }

            {
                SubText1 = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info180", Constant.T28,
                horizontalAlign: HorizontalAlignment.End);

                SubText1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                SubText1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                SubText1.State.ChangeStatePropertyValueInternal(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
                SubText1.State.ChangeStatePropertyValueInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
                // CTextTileSingleLine02 gets weight 7 against MainText's weight 1, so SubText1
                // takes 7 of every 8 parts of the shared width, and it starts at Begin instead of
                // End.
                if (this is CTextTileSingleLine02)
                {
                    SubText1.LayoutParam.Weight = 7;
                    SubText1.HorizontalAlign = HorizontalAlignment.Begin;
                }

                // Registered at 1-2-3-1-2 and appended after MainText in the row.
                AddToElementTree("1-2-3-1-2", SubText1, "SubText1");
                MainTextLayout.Add(SubText1);
            }
        }
    }
}
