/*
 * Image tile for one MMOLayout in the layout grid. It scales up when focused and resizes to
 * portrait or landscape units when a layout is bound. The bridge creates it, calls SetMMOLayout
 * while binding, and disposes it when the view is destroyed.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.UI.LayoutSelectPage
{
    class BodyGridHItem : ImageTileBase
    {
        public MMOLayout MMOLayout { get; private set; }

        private Vector3 normalVector;
        private Vector3 focusedVector;

		public BodyGridHItem() : base("C_ImageTileBasic_01")
		{
			this.Name = "BodyGridHItem";
            Initialize();
		}

        /// <summary>
        /// The two scale vectors created in Initialize are disposable, so they are released here
        /// before the base tile is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            FSLogger.Error($"Dispose - {disposing}");
            normalVector.Dispose();
            focusedVector.Dispose();
            base.Dispose(disposing);
        }

        private void Initialize()
        {
            FSLogger.Error($"Initialize()");
            normalVector = new Vector3(1.0f, 1.0f, 1.0f);
            // The focused state grows the tile by 10% in width and height and leaves depth at 1.
            focusedVector = new Vector3(1.1f, 1.1f, 1.0f);

            UpdateStateProperty(StateUtility.Normal, "Scale", normalVector);
            UpdateStateProperty(StateUtility.Focused, "Scale", focusedVector);

            // The landscape size is the default until SetMMOLayout applies the bound layout's
            // shape.
            UnitSize = new UnitSize(59, 33);

            this.Focusable = true;
            if ((GetElement("MainImage")) is ImageBox mainImage)
            {
                mainImage.ScaleType = ImageBox.ScaleTypes.FitHorizontal;
            }
        }

		internal void SetMMOLayout(MMOLayout layout)
        {
            this.MMOLayout = layout;
            if (this.MMOLayout.IsPortraitLayout())
            {
                UnitSizeWidth = 21;
                UnitSizeHeight = 33;
            }
            else
            {
                UnitSizeWidth = 59;
                UnitSizeHeight = 33;
            }
            UpdateLayout();
		}
	}
}
