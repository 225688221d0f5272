using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// One look of an entity: the UI description the presentation draws (UIJson), whether it
    /// takes the focus, and its menu. Update() fills UIJson; the core calls it before handing the
    /// entity over.
    /// </summary>
    public abstract class Element
    {
        public enum TextAlignment
        {
            Begin,
            Center,
            End,
        }

        protected Element(Entity parent, string json = null)
        {
            Parent = parent;
            UIJson = json;
        }

        public Entity Parent { get; protected set; }

        public string ElementID { get; set; }

        public string UIJson { get; set; }

        public bool Focusable { get; set; } = true;

        public List<MenuItem> Menu { get; set; }

        public virtual void Update()
        {
        }
    }
}
