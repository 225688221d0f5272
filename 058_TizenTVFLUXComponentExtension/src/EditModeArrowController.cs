using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// The two arrows shown beside the item being moved in an NList's edit mode: before it (Prev)
    /// and after it (Next), each hidden when the item is at that end of the editable range.
    /// </summary>
    internal class EditModeArrowController : IDisposable
    {
        private Component editModeArrowPrev;
        private Component editModeArrowNext;
        private bool ownPrev;
        private bool ownNext;
        private View attachedItem;

        public UIDirection UIDirection { get; set; } = UIDirection.LTR;

        public int EditItemRangeStart { get; set; } = -1;
        public int EditItemRangeEnd { get; set; } = -1;

        /// <summary>Gap kept on each side of the item being moved, in units.</summary>
        public int EditModeFocusedItemUnitGap { get; set; } = 6;

        /// <summary>Gap between the item and an arrow, in units.</summary>
        public int EditModeIndicatorUnitGap { get; set; } = 2;

        public Component EditModeArrowPrev
        {
            get => editModeArrowPrev ??= NewArrow("EditModeArrowPrev", ref ownPrev);
            set
            {
                DisposeOwn(ref editModeArrowPrev, ref ownPrev);
                editModeArrowPrev = value;
            }
        }

        public Component EditModeArrowNext
        {
            get => editModeArrowNext ??= NewArrow("EditModeArrowNext", ref ownNext);
            set
            {
                DisposeOwn(ref editModeArrowNext, ref ownNext);
                editModeArrowNext = value;
            }
        }

        /// <summary>Shows the arrows beside the item's view (at this linear index).</summary>
        public void AttachArrows(Component item, int index)
        {
            if (item == null)
            {
                return;
            }
            var parent = item.GetParent() as View;
            foreach (var arrow in new[] { EditModeArrowPrev, EditModeArrowNext })
            {
                if (arrow.GetParent() != parent)
                {
                    arrow.Unparent();
                    parent?.Add(arrow);
                }
            }
            attachedItem = item;
            RePositionArrows(item, index);
        }

        public void DetachArrows()
        {
            editModeArrowPrev?.Unparent();
            editModeArrowNext?.Unparent();
            attachedItem = null;
        }

        /// <summary>Places the arrows beside the item again (it moved or changed size).</summary>
        public void RePositionArrows(Component item, int index)
        {
            if (item == null)
            {
                return;
            }
            int gap = DisplayMetrics.Instance.UnitToPixel(EditModeIndicatorUnitGap);
            var before = UIDirection == UIDirection.RTL ? EditModeArrowNext : EditModeArrowPrev;
            var after = UIDirection == UIDirection.RTL ? EditModeArrowPrev : EditModeArrowNext;
            before.PositionX = item.PositionX - gap - before.SizeWidth;
            before.PositionY = item.PositionY + (item.SizeHeight - before.SizeHeight) / 2;
            after.PositionX = item.PositionX + item.SizeWidth + gap;
            after.PositionY = item.PositionY + (item.SizeHeight - after.SizeHeight) / 2;
            UpdateVisiblity(index);
        }

        /// <summary>Prev shows unless the item is at the start of the range, Next unless at its end.</summary>
        public void UpdateVisiblity(int index)
        {
            if (attachedItem == null)
            {
                return;
            }
            SetVisible(EditModeArrowPrev, index > EditItemRangeStart);
            SetVisible(EditModeArrowNext, index < EditItemRangeEnd);
        }

        public void Dispose()
        {
            DetachArrows();
            DisposeOwn(ref editModeArrowPrev, ref ownPrev);
            DisposeOwn(ref editModeArrowNext, ref ownNext);
        }

        private static void SetVisible(Component arrow, bool visible)
        {
            if (visible)
            {
                arrow.Show();
            }
            else
            {
                arrow.Hide();
            }
        }

        private static Component NewArrow(string name, ref bool own)
        {
            own = true;
            return new Component { Name = name, UnitSizeWidth = 4, UnitSizeHeight = 4 };
        }

        private static void DisposeOwn(ref Component arrow, ref bool own)
        {
            if (arrow != null && own)
            {
                arrow.Unparent();
                arrow.Dispose();
            }
            arrow = null;
            own = false;
        }
    }
}
