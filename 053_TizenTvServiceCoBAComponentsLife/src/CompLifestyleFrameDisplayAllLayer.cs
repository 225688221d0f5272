/*
 * Defines the fixed layer that holds a frame's display-all tile. The layer's control lists exactly
 * one child, the display-all item under the same instance ID. Its element renders an untitled
 * section marked as a layer at a fixed position.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleDisplayAllLayerElement : Element
    {
        public CompLifestyleDisplayAllLayerElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            UIJsonSection section = ResourceSection.Data(true);
            // These fields are set after creation, so they take precedence over any values the
            // resource builder put there.
            section.type	= "layer";
            section.title	= string.Empty;
            section.fixed_position = true;
            UIJson = section.ToString();
        }
    }

    [ClassDescription("LifestyleHome Frame Displayall Layer Component is associated with instanceId")]
    class CompLifestyleFrameDisplayAllLayer : Component
    {
        public static readonly string CLASS_ID = "d/art.category.frame.displayall.layer";

        public CompLifestyleFrameDisplayAllLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleFrameDisplayAllLayerCache(this));
            Elements = new Element[] { new CompLifestyleDisplayAllLayerElement(this) };
            CurrentElement = Elements[0];
        }
        static public Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleFrameDisplayAllLayer(parent, instanceId);
        }
    }
}
