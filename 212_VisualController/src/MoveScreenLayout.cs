/*
 * Overlay layout that fills its parent and keeps two preset sizes, switching between them by
 * orientation whenever UpdateLayoutSize is called.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace VisualController
{
    class MoveScreenLayout : Layout
    {
        private readonly UnitSize portraitUnitSize;
        private readonly UnitSize landscapeUnitSize;

        public MoveScreenLayout(UnitSize landscapeUnitSize, UnitSize portraitUnitSize, bool isPortrait)
        {
            LayoutParam.type = LayoutTypes.OVERLAY;

            this.landscapeUnitSize = landscapeUnitSize;
            this.portraitUnitSize = portraitUnitSize;

            UpdateLayoutSize(isPortrait);

            LayoutParam.Align = Aligns.FILL;
        }

        public void UpdateLayoutSize(bool isPortrait)
        {
            UnitSize = isPortrait ? portraitUnitSize : landscapeUnitSize;
        }
    }
}
