using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ListBase
    {
        /// <summary>Whether the item view lies wholly inside the list's area (after scrolling).</summary>
        internal bool IsWhollyVisible(View view)
        {
            if (view == null)
            {
                return false;
            }
            var list = ScreenPosition;
            var item = view.ScreenPosition;
            return item.X >= list.X - 0.5f && item.Y >= list.Y - 0.5f
                && item.X + view.SizeWidth <= list.X + SizeWidth + 0.5f && item.Y + view.SizeHeight <= list.Y + SizeHeight + 0.5f;
        }
    }
}
