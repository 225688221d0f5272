/*
 * Builds the lifestyle banner row. The cache asks LifestyleHomeDataManager for the layer's child
 * ids and turns each one into a banner tile component id. The layer wires that cache and a single
 * element into its ComponentControl. In portrait orientation the cache drops any child whose deep
 * link pairs the HowTo command with the Background id. Run registers for the rotation update
 * command and keeps the returned handle for OnExit. When that command arrives, the layer reloads
 * its children and updates them on the event thread through FSEventManager.Send, so the filter
 * runs again for the new orientation.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleBannerLayerCache : ComponentCache
    {
        public CompLifestyleBannerLayerCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Returns false with an empty array only when the data manager has no children for this
        /// instance. Otherwise it returns true, even if every child was filtered out and the array
        /// is empty.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.Error("LifestyleBannerLayer  CompLifestyleBannerLayerCache : " + m_component.InstanceID);
            // [1.] Get Child Data
            string[] data = Singleton<LifestyleHomeDataManager>.GetInstance().Childs(m_component.InstanceID);
            if (data == null || data.Length == 0)
            {
                items = new string[] { };
                return false;
            }

            // [2.] Filtering Data
            global::System.Collections.Generic.List<string> result = new global::System.Collections.Generic.List<string>();

            foreach (string item in data)
            {
                // Orientation is checked for each item. For example, children A (HowTo/Background)
                // and B give [tile(B)] in portrait and [tile(A), tile(B)] otherwise.
                if (Util.IsPortrait())
                {
                    // Through the null-conditional chain, missing data, data that is not a
                    // HomeUITile, or a missing deep_link_info leaves both values null, so the
                    // comparisons fail and the item is kept.
                    HomeUITile temp = Singleton<LifestyleHomeDataManager>.GetInstance().Data(item)?.Data as HomeUITile;
                    string dl_id = temp?.deep_link_info?.deep_link_id;
                    string dl_command = temp?.deep_link_info?.deep_link_command;

                    if (DeepLinkParam.Command.HowTo.Equals(dl_command) && DeepLinkParam.Id.Background.Equals(dl_id))
                    {
                        FSLogger.Error("Portrait Case, Remove MY Background Guide Item!");
                        continue;
                    }
                }
                // The id combines the tile class id with the child id, so each kept child is built
                // as a CompLifestyleBannerTile.
                result.Add(Component.ComponentID(CompLifestyleBannerTile.CLASS_ID, item));
            }

            // [3.] SetItems
            items = result.ToArray();

            return true;
        }
    }
    internal class CompLifestyleBannerLayer : Component, IHandleService
    {
        public static readonly string CLASS_ID = "d/art.category.banner.layer";
        /// <summary>
        /// Holds the handle returned by RegisterCommand, so that OnExit unregisters exactly that
        /// registration.
        /// </summary>
        private object serviceCommand;

        public CompLifestyleBannerLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleBannerLayerCache(this));
            Elements = new Element[] { new CompLifestyleBannerLayerElement(this) };
            CurrentElement = Elements[0];
            FSLogger.Error("LifestyleBannerLayer  instanceId : " + instanceId);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleBannerLayer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registration happens after base.Run has started the component.
            serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand("LifestyleUIRotationUpdateCommand", "Lifestyle Banner Component", this);
        }

        public override void OnExit()
        {
            base.OnExit();
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
        }

        public void OnCommand(string command, global::System.Collections.Generic.Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            // Any other command name is ignored.
            if ("LifestyleUIRotationUpdateCommand".Equals(command))
            {
                FSEventManager.Send(o =>
                {
                    FSLogger.Error("LifestyleBannerLayer  OnCommand : LifestyleUIRotationUpdateCommand");
                    // ReloadChild comes first, so the following UpdateAll covers the children
                    // rebuilt by the cache for the current orientation.
                    base.ReloadChild();
                    base.UpdateAll();
                }, null);
            }
        }
    }
}
