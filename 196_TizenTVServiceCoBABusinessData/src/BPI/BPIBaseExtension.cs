namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// What a presentation plug-in offers beyond BPIBase: a class of the same DLL deriving from
    /// this one (created by its static Alloc()), reached through BPIFactory.GetExtInstance().
    /// A plug-in overrides what it supports; the rest does nothing.
    /// </summary>
    public abstract class BPIBaseExtension
    {
        /// <summary>The user chose the menu item at index of the component's current element.</summary>
        public delegate void MenuSelectedHandler(string componentId, int index);

        protected MenuSelectedHandler menuSelectedHandler = null;

        public virtual void SetMenuSelectedHandler(MenuSelectedHandler handler)
        {
            menuSelectedHandler = handler;
        }

        public virtual bool RequestMenu(object obj)
        {
            return false;
        }

        public virtual void RequestLoadPage(object node)
        {
        }

        public virtual void OnSelectedDone(object node)
        {
        }

        public virtual void UpdateAll()
        {
        }
    }
}
