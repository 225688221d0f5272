
/*
 * Defines the Make My Own layer. It holds one MMOLayerElement and a ComponentControl whose
 * children come from CompMultiScreenMMOLayerList. From Run until OnExit it listens for changes to
 * the MMO_VISIBLE_OPTION integer config key, and each change calls UpdateAll.
 */
namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    using Log = Tizen.TV.Service.CoBA.Common.FSLogger;
    internal class CompMultiScreenMMOLayer : Core.Component, Tizen.TV.Service.CoBA.Common.IConfigIntListener
    {
        public static readonly string CLASS_ID = "s/multiscreen.mmo.layer";

        public CompMultiScreenMMOLayer(Core.Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Log.Debug("[MVP] ");
            Elements = new BPI.Element[] { 
                new MMOLayerElement(this)};
            CurrentElement = Elements[0];
            m_control = new Core.ComponentControl(this, new CompMultiScreenMMOLayerList(this));
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompMultiScreenMMOLayer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registration comes after base.Run. OnExit removes the same key and listener, so
            // every Run is paired with an unregister.
            Tizen.TV.Service.CoBA.Common.FSConfigAdapter.GetInstance().RegisterConfigIntChanged(Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey.MMO_VISIBLE_OPTION, this);
        }

        public override void OnExit()
        {
            base.OnExit();
            Tizen.TV.Service.CoBA.Common.FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey.MMO_VISIBLE_OPTION, this);
        }

        public void OnChange(Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey key, int changedValue)
        {
            Log.Info(string.Format("[MVP] OnChange key:[{0}] value:[{1}]", key, changedValue));
            switch (key)
            {
                case Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey.MMO_VISIBLE_OPTION:
                    // Only MMO_VISIBLE_OPTION triggers UpdateAll; any other key is logged and
                    // ignored.
                    base.UpdateAll();
                    break;

                default:
                    break;
            }
        }
    }
}
