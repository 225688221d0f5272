using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Where one item of the list lies, in pixels of the scrolled container: the laid-out rectangle
    /// (X, Y, Width, Height) and, for the motions, its current, start and target state.
    /// </summary>
    internal class NListItemRect
    {
        /// <summary>One state of the item: position, width and scale.</summary>
        internal class State
        {
            public float X;
            public float Width;
            public float Scale = 1.0f;
        }

        public int X;
        public int Y;
        public int Width;
        public float Height;

        public readonly State curr = new State();
        public readonly State sour = new State();
        public readonly State dest = new State();

        /// <summary>Scale the item grows to when focused.</summary>
        public float ItemFocusScale = 1.0f;

        /// <summary>Width of the item grown by the focus scale.</summary>
        public float ScaledWidth => Width * ItemFocusScale;

        /// <summary>Target width grown by the focus scale.</summary>
        public float ScaledDestWidth => dest.Width * ItemFocusScale;

        /// <summary>Left edge of the grown item, which grows about its centre.</summary>
        public float ScaledX => dest.X - (ScaledWidth - Width) / 2.0f;

        public int Left() => X;

        public int Right() => X + Width;

        /// <summary>Places the item at once: laid-out, current, start and target all the same.</summary>
        public void InitRect(int x, int y, int width, float height)
        {
            curr.X = sour.X = dest.X = X = x;
            Y = y;
            curr.Width = sour.Width = dest.Width = Width = width;
            Height = height;
        }

        /// <summary>Changes the given values at once (no motion); null keeps a value.</summary>
        public void SetChanges(int? x, int? y, int? width, float? height)
        {
            if (x.HasValue)
            {
                curr.X = sour.X = dest.X = X = x.Value;
            }
            if (y.HasValue)
            {
                Y = y.Value;
            }
            if (width.HasValue)
            {
                curr.Width = sour.Width = dest.Width = Width = width.Value;
            }
            if (height.HasValue)
            {
                Height = height.Value;
            }
        }

        /// <summary>Moves the laid-out place and the target by the offset; the item moves there with the next shift motion.</summary>
        public void ApplyDiff(float diffX, float diffY)
        {
            X += (int)diffX;
            dest.X += diffX;
            Y += (int)diffY;
        }

        /// <summary>The centre of the item at its target.</summary>
        public void DestCenter(ref Vector3 center)
        {
            if (center == null)
            {
                center = new Vector3();
            }
            center.X = dest.X + dest.Width / 2.0f;
            center.Y = Y + Height / 2.0f;
            center.Z = 0f;
        }
    }
}
