/*
 * Defines the frame component of the lifestyle home. Its control is backed by a cache that lists
 * one layer per child of this frame, and its single element renders the frame's row.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    [ClassDescription("LifestyleHome Frame Component is associated with instanceId")]
    class CompLifestyleFrame : Component
    {
        public static readonly string CLASS_ID = "d/art.category.frame";

        public CompLifestyleFrame(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The cache reads its children from the data manager when items are requested, not at
            // construction.
            m_control = new ComponentControl(this, new CompLifestyleFrameCache(this));
            Elements = new Element[] { new CompLifestyleFrameElement(this) };
            CurrentElement = Elements[0];
        }
        static public Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleFrame(parent, instanceId);
        }
    }
}
