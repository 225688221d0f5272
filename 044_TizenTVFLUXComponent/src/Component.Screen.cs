using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>Whether the component is drawn as an item of a fast-scrolling list (kept).</summary>
        public bool IsItemForFastScroll { get; set; }

        /// <summary>Whether any part of the component lies inside the area of <paramref name="root"/> on the screen.</summary>
        public bool IsOnScreen(View root)
        {
            if (root == null || !Visibility)
            {
                return false;
            }
            var a = ScreenPosition;
            var b = root.ScreenPosition;
            return a.X < b.X + root.SizeWidth && a.X + SizeWidth > b.X && a.Y < b.Y + root.SizeHeight && a.Y + SizeHeight > b.Y;
        }
    }
}
