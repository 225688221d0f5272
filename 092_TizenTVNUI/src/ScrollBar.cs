using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The TV's scroll bar in a named style: a track whose thumb (ThumbSize) stands where the
    /// content it follows is scrolled to (CurrentPosition of MaxPosition, in the content's pixels).
    /// </summary>
    public class ScrollBar : View
    {
        /// <summary>The scroll bar styles the apps name.</summary>
        public static class StyleNames
        {
            public const string C_ScrollBar_WhiteH = "C_ScrollBar_WhiteH";
            public const string C_ScrollBar_WhiteV = "C_ScrollBar_WhiteV";
        }

        readonly View thumb;

        public ScrollBar(string style)
        {
            StyleName = style;
            thumb = new View { Name = "Thumb" };
            Add(thumb);
        }

        public string StyleName { get; }

        public Size ThumbSize
        {
            get => thumb.Size;
            set => thumb.Size = value;
        }

        public float MaxPosition { get; private set; }

        public float CurrentPosition { get; private set; }

        /// <summary>Moves the thumb to <paramref name="position"/> of <paramref name="max"/>.</summary>
        public void Update(float position, float max)
        {
            MaxPosition = max;
            CurrentPosition = max <= 0 ? 0 : global::System.Math.Clamp(position, 0, max);
            bool horizontal = SizeWidth >= SizeHeight;
            float room = horizontal ? SizeWidth - thumb.SizeWidth : SizeHeight - thumb.SizeHeight;
            float at = max <= 0 ? 0 : room * CurrentPosition / max;
            if (horizontal)
            {
                thumb.PositionX = at;
            }
            else
            {
                thumb.PositionY = at;
            }
        }
    }
}
