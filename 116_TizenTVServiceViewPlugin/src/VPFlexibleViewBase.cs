/*
 * Sizes a view from an image's aspect ratio, computing the width from the image's measured pixel
 * size and a target height.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Object = System.Object;

namespace Tizen.TV.Service.ViewPlugin
{
	internal class VPFlexibleViewBase : VPViewBase
	{
		public static new readonly string CLASS_ID = "VPFlexibleViewBase";
		public static new readonly string DOXYGEN = "Base";
		protected UnitSize viewSize = new UnitSize(26, 26);

		public VPFlexibleViewBase(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
		}

		public override string Doxygen()
		{
			return DOXYGEN;
		}

		public virtual UnitSize CalculateImageSize(string imagePath)
		{

			SizeManager sizeManager = SizeManager.GetInstance();
			sizeManager.GetImageSize(imagePath, out int imageWidth, out int imageHeight);

			// A zero image height leaves viewSize unchanged. With no parent height, the current
			// viewSize height is kept: a 400×200 image at height 26 gives width 400*26/200 = 52.
			if (imageHeight != 0)
			{
				if (ParentHeight == 0)
				{
					viewSize = new UnitSize(imageWidth * viewSize.Height / imageHeight, viewSize.Height);
				}
				else
				{
					// With a parent height, the width is rounded up: a 100×300 image at height 20
					// gives ceil(6.67) = 7, so 7×20.
					viewSize = new UnitSize((int)(Math.Ceiling((double)imageWidth * (double)ParentHeight / imageHeight)), ParentHeight);
				}
			}
			return viewSize;
		}

	}
}
