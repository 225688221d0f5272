/*
 * Supplies this layer element's UI JSON, which is the multiview resource's ROOT data taken
 * unchanged each time Update runs.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
	internal class CompMultiScreenLauncherLayerElement : Element
	{
		public CompMultiScreenLauncherLayerElement(Entity parent) : base(parent)
		{
		}

		public override void Update()
		{
			UIJson = UIData();
		}

		private string UIData()
		{
			var resource = new ResourceMultiScreen();
			return resource.Data(ResourceMultiScreen.UIType.ROOT);
		}
	}
}
