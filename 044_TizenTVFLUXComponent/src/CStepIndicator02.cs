/*
 * Fills the step indicator's middle area with a pagination control, registers it at tree index
 * 1-3-1 under the name ComponentArea, and stores it in the shared pagination field.
 */
namespace Tizen.TV.FLUX.Component
{
    public class CStepIndicator02 : StepIndicatorPresetBase
    {
        public CStepIndicator02()
            : base()
        {
        }

        /// <summary>
        /// Runs from the base constructor's Initialize, after the arrows and texts exist. The base
        /// field initializer for pagination has already run by then, so the assignment made here
        /// persists.
        /// </summary>
        internal override void CreateComponentAreaChild()
        {
            Pagination pagination = new Pagination("C_Pagination_01")
            {
                UnitSizeWidth = 14,
                UnitSizeHeight = 13,
                DotSize = new UnitSize(3, 3),
            };
            pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            AddToElementTree("1-3-1", pagination, "ComponentArea");

            this.pagination = pagination;
        }
    }
}
