/*
 * Declares the dynamic thumbnail layer component for one section, whose instance ID is the section
 * ID; its cache and element are in the layer cache file.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
	[ClassDescription("LifestyleHome Dynamicthumb Layer Component is associated with instanceId")]
	class CompLifestyleDynamicThumbLayer : Component
	{
		public static readonly string CLASS_ID = "d/art.category.dynamicthumb.layer";
		public CompLifestyleDynamicThumbLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			// The cache lists this section's tiles and the element renders the section frame.
			m_control = new ComponentControl(this, new CompLifestyleDynamicThumbLayerCache(this));
			Elements = new Element[] { new CompLifestyleDynamicThumbLayerElement(this) };
			CurrentElement = Elements[0];

			FSLogger.ErrorC("LifestyleDynamicThumbLayer  instanceId : %s1", instanceId);
		}
		static public Component Alloc(Component parent, string instanceId)
		{
			return new CompLifestyleDynamicThumbLayer(parent, instanceId);
		}
	}
}
