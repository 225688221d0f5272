namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// One item of the core's tree as the presentation sees it (the core's Component derives from
    /// it): its id, its elements (the looks it can take, one current) and the calls the
    /// presentation makes on it when the user acts.
    /// </summary>
    public abstract class Entity
    {
        public string ClassID { get; protected set; }

        public string InstanceID { get; protected set; }

        /// <summary>The class id alone, or "class@instance" (see Component.ComponentID).</summary>
        public string ID
        {
            get
            {
                return string.IsNullOrEmpty(InstanceID) ? ClassID : ClassID + "@" + InstanceID;
            }
        }

        public Element[] Elements { get; set; }

        public Element CurrentElement { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>The presentation is about to show the entity.</summary>
        public virtual void OnPrepare()
        {
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }

        public virtual void OnFocused(Element element)
        {
        }

        public virtual void OnUnfocused(Element element)
        {
        }

        public virtual void OnSelected(Element element)
        {
        }

        /// <summary>The user moved the child at position from to position to.</summary>
        public virtual void OnMove(int from, int to)
        {
        }

        /// <summary>The user removed the child entity.</summary>
        public virtual void OnRemove(Entity entity)
        {
        }
    }
}
