/*
 * Defines the lifecycle every screen follows and a base class whose default steps only log. Each
 * subclass calls the base method and then acts on its own views. The view id is fixed at
 * construction and returned by GetViewID.
 */
using Com.Quavilor.TV.AmbientSupportApp.Component;

namespace Com.Quavilor.TV.AmbientSupportApp.UIBase.Component
{
    public enum EViewID
    {
        NONE = 0,
        BLMARKER_VIEW,
        WELCOME_VIEW,
        BLACKSCREEN_VIEW,
    }

    public interface IView
    {
        void Create();
        /// <summary>
        /// mode carries the request's "mode" extra, and only subclasses interpret it.
        /// </summary>
        void Show(string mode = "");
        void Hide();
        void Destroy();
        void Update();
        EViewID GetViewID();
    }
    class ViewBase : IView
    {
        EViewID viewID = EViewID.NONE;
        public ViewBase(EViewID id)
        {
            viewID = id;
        }

        public virtual void Create()
        {
            SerialLog.E("Create");
        }

        public virtual void Destroy()
        {
            SerialLog.E("Destroy");
        }

        public virtual void Show(string mode = "")
        {
            SerialLog.E("Show");
        }

        public virtual void Hide()
        {
            SerialLog.E("Hide");
        }

        public virtual void Update()
        {
            SerialLog.E("Update");
        }

        public virtual EViewID GetViewID()
        {
            return viewID;
        }
    }
}
