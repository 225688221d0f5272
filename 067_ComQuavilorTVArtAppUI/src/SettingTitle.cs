/*
 * Keeps five title text boxes in a ring and tracks which one is the centre, previous and next
 * title, plus the two beyond those. Setting CenterIndex recomputes the four neighbour indexes
 * modulo five and moves focus to the centre box. IncreaseIndex and DecreaseIndex rotate the ring
 * by one. The caller adds the boxes to a layout through AddTitlesToParent. When a mouse is
 * supported, a primary-button press on a title raises TitleTouchEvent with Previous, Next or
 * Center. After Dispose the array is null, so the object must not be used again.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SettingTitle : IDisposable
    {
        public enum Position
        {
            Previous = 0,
            Center,
            Next
        }
        public class SettingTitleTouchEventArgs : EventArgs
        {
            public Position Position { get; }
            public SettingTitleTouchEventArgs(Position position)
            {
                this.Position = position;
            }
        }
        public event EventHandler<SettingTitleTouchEventArgs> TitleTouchEvent;

        /// <summary>
        /// Example: center 0 gives prev (0+5-1)%5 = 4, next 1, prevPrev 3 and nextNext 2. Adding
        /// NumOfTitle-1 keeps the left operand non-negative, so % never returns a negative index.
        /// </summary>
        private int CenterIndex
        {
            set
            {
                centerIndex = value;
                prevIndex = (centerIndex + NumOfTitle - 1) % NumOfTitle;
                nextIndex = (centerIndex + 1) % NumOfTitle;
                prevPrevIndex = (prevIndex + NumOfTitle - 1) % NumOfTitle;
                nextNextIndex = (nextIndex + 1) % NumOfTitle;

                // Focus is cleared from the old neighbours before the new centre takes it, so only
                // the centre title stays focused.
                PrevTitle.KillFocus();
                NextTitle.KillFocus();
                CenterTitle.SetFocus();

                CenterTitle.Text = CenterTitle.Text ?? string.Empty;
            }
        }

        public TextBox CenterTitle   // Because the weight is unique, it can also be used as a Selected index.
        {
            get
            {
                return titleArray[centerIndex];
            }
        }

        public TextBox PrevTitle
        {
            get
            {
                return titleArray[prevIndex];
            }
        }

        public TextBox NextTitle
        {
            get
            {
                return titleArray[nextIndex];
            }
        }

        public TextBox PrevPrevTitle
        {
            get
            {
                return titleArray[prevPrevIndex];
            }
        }

        public TextBox NextNextTitle
        {
            get
            {
                return titleArray[nextNextIndex];
            }
        }

        /// <summary>
        /// All ring arithmetic depends on this count: one centre title plus two on each side.
        /// </summary>
        private const int NumOfTitle = 5;
        private TextBox[] titleArray;

        private int centerIndex;
        private int prevIndex;
        private int nextIndex;
        private int prevPrevIndex;
        private int nextNextIndex;

        public SettingTitle()
        {
            titleArray = new TextBox[NumOfTitle];

            for (int i = 0; i < NumOfTitle; i++)
            {
                var titleTextBox = new TitleTextBox(i);
                // Touch handlers are attached only where a mouse is supported; Dispose checks the
                // same condition before detaching them.
                if (UIUtil.IsMouseSupportable())
                {
                    titleTextBox.TouchEvent += OnTitleTouched;
                }
                titleArray[i] = titleTextBox;
            }

            // Index 2 is the middle of 0..4, so the ring starts in array order: prevPrev 0, prev
            // 1, next 3, nextNext 4.
            CenterIndex = 2;
        }

        public void Dispose()
        {
            // A second Dispose returns here because the array has already been set to null.
            if (titleArray == null)
            {
                return;
            }

            for (int i = 0; i < titleArray.Length; i++)
            {
                if (UIUtil.IsMouseSupportable() && titleArray[i] != null)
                {
                    titleArray[i].TouchEvent -= OnTitleTouched;
                }

                UIUtil.DisposeAndErase(ref titleArray[i]);
            }

            titleArray = null;
        }

        public void AddTitlesToParent<T>(ref T parent) where T : Layout
        {
            // Boxes are added in array order 0 to 4, whatever the current centre is.
            foreach (TextBox title in titleArray)
            {
                parent.Add(title);
            }
        }

        public void IncreaseIndex()
        {
            // Rotates forward with wraparound; for example, a centre of 4 becomes 0.
            CenterIndex = nextIndex;
        }

        public void DecreaseIndex()
        {
            CenterIndex = prevIndex;
        }

        private class TitleTextBox : TextBox
        {
            public int Index { get; }

            public TitleTextBox(int index) : base("C_TextBoxSingleLine_01")
            {
                Index = index;
                Name = string.Format("Settings_Title_{0}", index);
                UnitSizeHeight = 6;
                // The pivot sits on the same side as the End text alignment, so scaling keeps the
                // text's end edge in place in both LTR and RTL layouts.
                PivotPoint = UIUtil.IsRTL() ? PivotPoint.CenterLeft : PivotPoint.CenterRight;
                PointSize = Constant.T28;
                TextWeight = QuavilorOneWeight.QuavilorOneUI_600;
                VerticalAlign = VerticalAlignment.Center;
                HorizontalAlign = HorizontalAlignment.End;
                // Each box starts transparent at the previous-title scale; showing them is left to
                // the caller.
                Opacity = 0f;
                Scale = SettingViewDefines.TitlePrevScale;
                OverflowOption = (int)OverFlow.ScrollHorizontal;
                AutoScrollLoopDelay = 1f;
                ThemeColor["TextColor"].ColorChip = DesignColors.CC_Basic1100;
                LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSize;
                LayoutParam.HeightResizePolicy = ResizePolicyTypes.Free;
            }
        }

        private bool OnTitleTouched(object source, View.TouchEventArgs e)
        {
            // Only a primary-button press is reported, but every touch state still returns true
            // and is consumed.
            if (e.Touch.GetState(0) == PointStateType.Down && e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (source is TitleTextBox titleTextBox)
                {
                    ArtLog.E($"##### touched title index : {titleTextBox.Index} , prev {prevIndex} , center {centerIndex} , next {nextIndex}");
                    // Any index other than prev or next reports Center, including the two outer
                    // titles.
                    Position positon = Position.Center;

                    if (titleTextBox.Index == prevIndex)
                    {
                        positon = Position.Previous;
                    }
                    else if (titleTextBox.Index == nextIndex)
                    {
                        positon = Position.Next;
                    }

                    TitleTouchEvent?.Invoke(this, new SettingTitleTouchEventArgs(positon));
                }
            }
            return true;
        }
    }
}
