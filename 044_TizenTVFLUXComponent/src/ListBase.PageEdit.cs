using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ListBase
    {
        Component editArrowPrev;
        Component editArrowNext;

        /// <summary>The arrows shown beside the moving item in edit mode (kept; the app shows and moves them).</summary>
        public void SetEditArrow(Component editArrowPrev, Component editArrowNext)
        {
            this.editArrowPrev = editArrowPrev;
            this.editArrowNext = editArrowNext;
        }

        /// <summary>Ends edit mode (submit: the order the user made stays; the app moves its data).</summary>
        public void EditModeExit(bool submit)
        {
            EditModeEnabled = false;
        }

        /// <summary>The gap beside the moving item in edit mode, in units (kept).</summary>
        public int EditModeFocusedItemGap { get; set; }

        /// <summary>Whether a data change relays the list out at once (kept; this list always does).</summary>
        public bool NeedUpdateLayout { get; set; } = true;

        /// <summary>Makes the focused item the given width (units) and places the items again.</summary>
        public void MorphFocusedItemUnitWidth(int unitWidth)
        {
            var view = GetLoadedItemView(focusGroup, focusItem);
            if (view != null)
            {
                view.UnitSizeWidth = unitWidth;
                ArrangeItems();
            }
        }

        /// <summary>How far (pixels) the item's start lies from the list's start along the list, after scrolling.</summary>
        public int GetItemOffset(int groupIndex, int itemIndex)
        {
            View view = GetLoadedItemView(groupIndex, itemIndex);
            if (view == null)
            {
                return 0;
            }
            return (int)((horizontal ? view.PositionX : view.PositionY) + scroll);
        }
    }
}
