/*
 * Defines a card widget and the element presets it is built from. The presets register an
 * animation box under key "1-2-1" and a text box named "text" inside a vertical layout, one
 * variant with a radio button before the text and one without. CardWidget looks up those two
 * elements once, in its constructors, and exposes the animation file, playback, frame index, text
 * and overflow behavior through properties. Most accessors check for a missing element and then do
 * nothing or return null. ELoadTimerEventArgs carries an event ID for load-timer events.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using com.quavilor.tv.VoiceInstant.Common;

namespace com.quavilor.tv.VoiceInstant.Widget
{
    public class CardWidget : Card
    {
        /// <summary>
        /// Both fields stay null if the preset lacks the element or it has another type, and
        /// Dispose clears them again.
        /// </summary>
        private TextBox text;
        private FrameImageBox mainAnimationImage;

        /// <summary>
        /// With no argument the card uses the C_VerticalCard_01 preset; both constructors end in
        /// Initialize, which runs after the base card has built its elements.
        /// </summary>
        public CardWidget(string preset = "C_VerticalCard_01") : base(preset)
        {
            Initialize();
        }

        public CardWidget(string preset, bool isUIPlateSharing) : base(preset, isUIPlateSharing)
        {
            Initialize();
        }

        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose returns at once; otherwise the element references are dropped
            // before the base disposes the card, so later property calls find null.
            if (disposed)
            {
                return;
            }

            text = null;
            mainAnimationImage = null;

            base.Dispose(type);
        }

        public string JsonFilePath
        {
            get
            {
                if (mainAnimationImage == null)
                {
                    return null;
                }
                return mainAnimationImage.JsonFilePath;
            }
            set
            {
                if (mainAnimationImage != null)
                {
                    mainAnimationImage.JsonFilePath = value;
                    // Every new file resets the playable range to frames 0 through 319.
                    mainAnimationImage.SetMinandMaxFrame(0, 319, false);
                }
            }
        }

        public bool PlayAnimation
        {
            set
            {
                if (mainAnimationImage != null)
                {
                    // True plays and false stops; with no animation element the value is ignored.
                    if(value)
                    {
                        mainAnimationImage.Play();
                    }
                    else
                    {
                        mainAnimationImage.Stop();
                    }
                }
            }
        }

        public int CurrentFrameIndex
        {
            set
            {
                if (mainAnimationImage != null)
                {
                    mainAnimationImage.CurrentFrameIndex = value;
                }
            }
        }

        public string Text
        {
            get
            {
                return text?.Text;
            }
            set
            {
                text.Text = value;
            }
        }

        public bool TextOverflowOption
        {
            set
            {
                if(text != null)
                {
                    // True gives a marquee for text that doesn't fit, false an ellipsis; nothing
                    // happens when the text element is missing.
                    text.OverflowOption = value ? TextBox.OverflowOptionType.Marquee : TextBox.OverflowOptionType.Ellipsis;
                }
            }
        }

        private void Initialize()
        {
            // The as casts yield null instead of throwing when an element is missing or of another
            // type.
            text = GetElement("text") as TextBox;
            mainAnimationImage = GetElement("1-2-1") as FrameImageBox;
        }
    }

    internal class VerticalCardPreset : CardCustomPresetBase
    {
        /// <summary>
        /// The base constructor runs first, so elements 1-2-1 through 1-2-2-2 are registered before
        /// this horizontal 1-2 layout, which has no gap between items.
        /// </summary>
        public VerticalCardPreset()
        {
            Layout layout1_2 = new Layout(LayoutTypes.Horizon);
            layout1_2.LayoutParam.ItemGap = 0;
            AddToElementTree("1-2", layout1_2);
        }
    }

    internal class CardCustomPresetBase : CardPresetBase
    {
        public CardCustomPresetBase()
        {

            //1-2-1
            FrameImageBox mainImage = new FrameImageBox()
            {
                UnitSize = new UnitSize(49, 28),
                LoopCount = -1,
                LiteAnimationOff = false
            };

            // Key 1-2-1 is the one CardWidget.Initialize looks up for the animation.
            AddToElementTree("1-2-1", mainImage);

            //1-2-2
            Layout layout = new Layout(LayoutTypes.Vertical)
            {
                UnitSize = new UnitSize(49, 10)
            };
            layout.LayoutParam.Padding.Left = 2;
            layout.LayoutParam.Padding.Right = 3;
            layout.LayoutParam.Align = Aligns.MiddleLeft;
            layout.LayoutParam.ItemGap = 2;
            AddToElementTree("1-2-2", layout);

            //1-2-2-1 radio
            Radio radio = new Radio("C_RadioButton_01")
            {
                UnitSize = new UnitSize(5, 5)
            };
            // The radio is registered under the name "radio"; CardWidget never looks it up.
            AddToElementTree("1-2-2-1", radio, "radio");

            //1-2-2-2 text
            TextBox textBox = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info1100", Constant.T20, "QuavilorOneUI_600", 
                CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End);
            // With IsNeedReverse true the text aligns to Begin, otherwise to End; the size set
            // here replaces the one from the style.
            textBox.UnitSize = new UnitSize(37, 8);
            // The name "text" is the one CardWidget.Initialize fetches.
            AddToElementTree("1-2-2-2", textBox, "text");
        }

        private TextBox CreateTextBox(string textBoxStyle, string colorPreset, int pointSize, string textWeight, HorizontalAlignment hAlign)
        {
            // Builds a vertically centered text box in the given style, with the theme color
            // preset, point size, weight and horizontal alignment passed in.
            return new TextBox(textBoxStyle)
            {
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = hAlign,
                ThemeTextColorPreset = colorPreset,
                PointSize = pointSize,
                TextWeight = textWeight
            };
        }
    }

    internal class VerticalCardPresetSingle : CardCustomPresetBaseSingle
    {
        public VerticalCardPresetSingle()
        {
            Layout layout1_2 = new Layout(LayoutTypes.Horizon);
            layout1_2.LayoutParam.ItemGap = 0;
            AddToElementTree("1-2", layout1_2);
        }
    }

    internal class CardCustomPresetBaseSingle : CardPresetBase
    {
        /// <summary>
        /// Same tree as CardCustomPresetBase minus the radio, so the text moves up to key 1-2-2-1,
        /// and the animation box leaves LiteAnimationOff at its default.
        /// </summary>
        public CardCustomPresetBaseSingle()
        {
            //1-2-1
            FrameImageBox mainImage = new FrameImageBox()
            {
                UnitSize = new UnitSize(49, 28),
                LoopCount = -1
            };
            AddToElementTree("1-2-1", mainImage);

            //1-2-2
            Layout layout = new Layout(LayoutTypes.Vertical)
            {
                UnitSize = new UnitSize(49, 10)
            };
            layout.LayoutParam.Padding.Left = 2;
            layout.LayoutParam.Padding.Right = 3;
            layout.LayoutParam.Align = Aligns.MiddleLeft;
            layout.LayoutParam.ItemGap = 2;
            AddToElementTree("1-2-2", layout);

            //1-2-2-1 text
            TextBox textBox = CreateCustomTextBox("C_TextBoxSingleLine_01", "CP_Info1100", Constant.T20, "QuavilorOneUI_600",
                CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End);
            textBox.UnitSize = new UnitSize(37, 8);
            AddToElementTree("1-2-2-1", textBox, "text");
        }
        private TextBox CreateCustomTextBox(string style, string colorPreset, int size, string textWeight, HorizontalAlignment align)
        {
            return new TextBox(style)
            {
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = align,
                ThemeTextColorPreset = colorPreset,
                PointSize = size,
                TextWeight = textWeight
            };
        }
    }

    public class ELoadTimerEventArgs : EventArgs
    {
        /// <summary>
        /// Public field a handler reads to learn which ELoadTimerEventID was raised.
        /// </summary>
        public ELoadTimerEventID evtID;
    }
}
