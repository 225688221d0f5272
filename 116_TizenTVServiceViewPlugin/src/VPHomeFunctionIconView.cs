/*
 * Shows an icon preview by reusing the VPHomeImageTileBottom06 view with a fixed 21×26 unit size;
 * only the size, class ID and description differ.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
	internal class VPHomeFunctionIconView : VPHomeImageTileBottom06
	{
		public static readonly string CLASS_ID = "SourceLauncherPreview";
		public static readonly string DOXYGEN =
			"This ViewPlugin is used to display Icon Preview in LiveTV.\n" +
			"@Required Item : focused_icon, unfocused_icon\n" +
			"@Optional Item : title, subtitle\n" +
			"@Extension : width ";
		
	
		UnitSize fountionIconSize = new UnitSize(21, 26);

		public VPHomeFunctionIconView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
		}

		public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
			return new VPHomeFunctionIconView(parent, CLASS_ID, instanceId);
		}

		public override void Create(FluxView myView, Entity entity)
		{
			// ViewSize is assigned before base.Create, so it is already in place while the base
			// creation runs.
			ViewSize = fountionIconSize;
			base.Create(myView, entity);
		}

		public override string Doxygen()
		{
			return DOXYGEN;
		}
	}

}
