namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// Base of the virtual remote's pads (the settings pad ...): created once, started when shown,
    /// ended when hidden, destroyed with the app. A pad overrides the steps it needs.
    /// </summary>
    internal abstract class KeyPadBase
    {
        public bool Created { get; private set; }

        /// <summary>Creates the pad on the first start, else updates it, then shows it.</summary>
        public virtual void OnStart()
        {
            if (!Created)
            {
                OnCreate();
                Created = true;
            }
            else
            {
                OnUpdate();
            }
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnDestory()
        {
            Created = false;
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnUpdate()
        {
        }
    }
}
