using System;

namespace Tizen.TV.NUI
{
    /// <summary>What happened in a linear list.</summary>
    public enum ListEventType
    {
        /// <summary>The focus moved from (Param1, Param2) to (GroupIndex, ItemIndex).</summary>
        FocusChanged,
        ItemFocusInStart,
        ItemFocusInEnd,
        ItemFocusOutStart,
        /// <summary>A key would take the focus out of the list; Param1 says how (<see cref="ListFocusResType"/>, -1 downwards).</summary>
        ListFocusOut,
        /// <summary>Return on the focused item.</summary>
        ItemClicked,
        /// <summary>The list scrolls; Param1 is the destination x of its items.</summary>
        Scroll,
        /// <summary>The focused item is taken up to be moved.</summary>
        MoveStarted,
        /// <summary>The moved item changed place: from (Param1, Param2) to (GroupIndex, ItemIndex).</summary>
        ItemMoved,
        /// <summary>The moved item is put down at (GroupIndex, ItemIndex), first taken from (Param1, Param2).</summary>
        MoveFinished,
        /// <summary>The move is given up; the item went back to (GroupIndex, ItemIndex).</summary>
        MoveCanceled,
        /// <summary>An item was taken out of the list.</summary>
        ItemRemoved,
    }

    /// <summary>How the focus leaves a list: upwards, or at its left / right end.</summary>
    public enum ListFocusResType
    {
        Out = 0,
        BounceLeft = 1,
        BounceRight = 2,
    }

    public class ListEventArgs : EventArgs
    {
        public ListEventArgs(ListEventType type, int groupIndex, int itemIndex, int param1 = 0, int param2 = 0)
        {
            EventType = type;
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
            Param1 = param1;
            Param2 = param2;
        }

        public ListEventType EventType { get; }
        public int GroupIndex { get; }
        public int ItemIndex { get; }
        public int Param1 { get; }
        public int Param2 { get; }
    }
}
