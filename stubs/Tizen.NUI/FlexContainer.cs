// Stand-in for the UI toolkit's flex container (Tizen.NUI.FlexContainer): a view whose direction
// and justification are kept as set; its children are not laid out (nothing is drawn).
using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class FlexContainer : View
    {
        public enum FlexDirectionType
        {
            Column,
            ColumnReverse,
            Row,
            RowReverse,
        }

        public enum Justification
        {
            JustifyFlexStart,
            JustifyCenter,
            JustifyFlexEnd,
            JustifySpaceBetween,
            JustifySpaceAround,
        }

        public FlexDirectionType FlexDirection { get; set; } = FlexDirectionType.Column;

        public Justification JustifyContent { get; set; } = Justification.JustifyFlexStart;
    }
}
