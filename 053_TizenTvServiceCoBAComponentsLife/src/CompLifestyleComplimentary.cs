/*
 * Renders the complimentary frame tile. The single element relies on its base class to load and
 * check the tile data, then builds the UI JSON from the inherited focused icon and title plus the
 * tile's frame tag.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.TV.Service.CoBAArt.SSO;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
	[ClassDescription("LifestyleHome Complimentary Item Component is associated with instanceId")]
	class CompLifestyleComplimentary : CompLifestyleBase
	{
		public static readonly string CLASS_ID = "d/art.category.frame.complimentary.item";

		public CompLifestyleComplimentary(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			Elements = new Element[] { new CompLifestyleComplimentaryElement(this, null) };
			CurrentElement = Elements[0];
		}
		static public Component Alloc(Component parent, string instanceId)
		{
			return new CompLifestyleComplimentary(parent, instanceId);
		}
	}

	class CompLifestyleComplimentaryElement : CompLifestyleBaseElement
	{

		public CompLifestyleComplimentaryElement(Entity parent, string childId = null) : base(parent, childId)
		{
		}

		public override void Update()
		{
			FSLogger.DebugC("CompLifestyleArtPreviewElement   InstanceID : %s1", Parent.InstanceID);

			// When the base check fails, UIJson keeps whatever it held before; visibility is not
			// changed here, unlike in the artist-all tile.
			if (!DoubleCheckElementData())
			{
				FSLogger.ErrorC("CompLifestyleArtPreviewElement   InstanceID : %s1 NOT EXIST", Parent.InstanceID);
				return;
			}

			var itemData = dataBase.NodeData.Data as HomeUITile;

			// The tag may be null: a missing tile payload or missing frame info passes null rather
			// than throwing.
			UIJson = ResourceComplimentary.Data(focused_icon, title, itemData?.frame_tile_info?.tag).ToString();
		}
	}
}
