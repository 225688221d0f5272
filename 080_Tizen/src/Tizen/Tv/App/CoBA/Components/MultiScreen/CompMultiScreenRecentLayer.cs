/*
 * Defines the layer component that holds the recent multiview tile and the element that draws the
 * layer. Its children come from CompMultiScreenRecentLayerList through a ComponentControl. Run
 * subscribes to saved-data changes and streaming-type config changes and starts auto rotation, and
 * OnExit undoes all three, so the two calls must stay paired. A saved-data change refreshes each
 * tile, reloads the children and redraws. A streaming-type change only redraws.
 */
namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    using MSView.Controls;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;

    public class CompMultiScreenRecentLayer : Component, IConfigIntListener
    {
        public static readonly string CLASS_ID = "d/multiscreen.recent.layer";

        public CompMultiScreenRecentLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("[MVP] Construct CompMultiScreenRecentLayer");
            Elements = new Element[]
                    {
                        new CompMultiScreenRecentLayerElement(this)
                    };
            CurrentElement = Elements[0];

            // The list cache supplies the child component ids that ReloadChild builds from.
            m_control = new ComponentControl(this, new CompMultiScreenRecentLayerList());
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // Subscriptions are made in Run, not in the constructor. OnExit removes each one, so a
            // layer that has exited no longer reacts to changes.
            Singleton<global::CompMultiScreen.CompMultiScreen.Control.MMODataControl>.GetInstance().OnSavedDataChanged += OnSaveDataChangedEvent;
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ACR_STREAMING_TYPE_KEY, this);
            Singleton<MSView.Controls.AutoRotationControl>.GetInstance().Initialize();
        }

        public override void OnExit()
        {
            base.OnExit();

            Singleton<global::CompMultiScreen.CompMultiScreen.Control.MMODataControl>.GetInstance().OnSavedDataChanged -= OnSaveDataChangedEvent;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ACR_STREAMING_TYPE_KEY, this);
            Singleton<MSView.Controls.AutoRotationControl>.GetInstance().Terminate();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenRecentLayer(parent, instanceId );
        }

        private void OnSaveDataChangedEvent()
        {
            // The work is queued through FSEventManager at database-event priority instead of
            // running inside the data control's notification.
            FSEventManager.Send(o =>
            {
                FSLogger.Error("[MVP] OnSaveDataChangedEvent");
                // The foreach casts every child to CompMultiScreenRecentTile. The list cache only
                // produces recent-tile ids, which keeps that cast valid. Tiles refresh their data
                // before ReloadChild rebuilds the child set.
                foreach (CompMultiScreenRecentTile tile in ChildAll().OrEmptyIfNull())
                {
                    tile.UpdateRecentData();
                }
                ReloadChild();
                UpdateAll();
            }, new FSEventManager.Object(this), FSEventManager.Priority.DATABASE_EVENT, "OnSaveDataChangedEvent");
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info(string.Format("[MVP] OnChange key:[{0}] value:[{1}]", key, changedValue));
            // Only the streaming-type key, which is also the only one registered, triggers a
            // redraw.
            switch (key)
            {
                case FSConfigAdapter.IntKey.ACR_STREAMING_TYPE_KEY:
                    UpdateAll();
                    break;
                default:
                    break;
            }
        }
    }

    public class CompMultiScreenRecentLayerElement : Element
    {
        string instanceId;
        public CompMultiScreenRecentLayerElement(Entity parent)
            : base(parent, null)
        {
            instanceId = parent.InstanceID;
        }

        public override void Update()
        {
            UIJson = UIData();
        }

        private string UIData()
        {
            var resource = new ResourceMultiScreen();
            // The layer's UI JSON comes from the resource helper, keyed by the RecentLayer type
            // and this instance id.
            return resource.Data(ResourceMultiScreen.UIType.RecentLayer, instanceId);
        }
    }
}
