/*
 * Hosts the settings layer: the constructor gives it one layer element and a child list drawn from
 * CompSettingLayerList, and registers it with the shared CompSettingListManager singleton. Run
 * subscribes it to two multiview config string keys and OnExit drops both subscriptions, so the
 * two calls must stay paired. When either key changes, OnChange shows or hides the children that
 * CompSettingMultiviewVisible marks as disabled. Outside smart monitors, the hotel message hookup
 * and the setting message port are opened in the constructor and closed again in OnExit.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    /// <summary>
    /// Setting Layer Component Class.
    /// </summary>
    public class CompSettingLayer : Component, IConfigStrListener {

        public static readonly string CLASS_ID = "s/setting.layer";
        /// <summary>
        /// Stays null on smart monitors; OnExit touches it only under the same IsSmartMonitor check
        /// that created it.
        /// </summary>
        private readonly SettingMessagePortHandler messagePortHandler = null;

        /// <summary>
        /// Constructor of CompSettingLayer Class.
        /// </summary>
        public CompSettingLayer(Component parent, string instanceId)
                : base(parent, CLASS_ID, instanceId) {
            FSLogger.DebugC("Constructor");
            Elements = new Element[] { new SettingLayerElement(this) };
            // Elements holds only one entry, so index 0 is the only possible current element.
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSettingLayerList());
            // Registers this layer with the same singleton that OnMove later updates.
            Singleton<CompSettingListManager>.GetInstance().SetLayerComponent(this);
            if (!FSSystemProperty.IsSmartMonitor) {
                HotelMessage.RegisterHotelMessage();
                messagePortHandler = new SettingMessagePortHandler();
                messagePortHandler.StartSettingMessagePort();
            }
        }

        /// <summary>
        /// CompSettingLayer component start function.
        /// </summary>
        public override void Run(int syncCount = 0) {
            base.Run(syncCount);

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MULTIVIEW_SOURCE1_MAIN, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MULTIVIEW_REQUEST, this);
        }

        /// <summary>
        /// CompSettingLayer component exit function.
        /// </summary>
        public override void OnExit() {
            base.OnExit();

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(
                        FSConfigAdapter.StrKey.MULTIVIEW_SOURCE1_MAIN, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(
                        FSConfigAdapter.StrKey.MULTIVIEW_REQUEST, this);
            if (!FSSystemProperty.IsSmartMonitor) {
                HotelMessage.UnregisterHotelMessage();
                messagePortHandler.StopSettingMessagePort();
            }
        }

        /// <summary>
        /// Call CompSettingLayer constructor
        /// </summary>
        /// <param name="parent">Component Class</param>
        /// <param name="instanceId">instance ID</param>
        /// <returns>CompSettingLayer instance</returns>
        public static Component Alloc(Component parent, string instanceId) {
            return new CompSettingLayer(parent, instanceId);
        }

        /// <summary>
        /// Runs the same refresh for either subscribed key; neither key nor changedValue is read,
        /// only the current quick-setting state. Children that CompSettingMultiviewVisible does not
        /// report as disabled are left untouched. A disabled child is made visible in quick-setting
        /// mode, or, if it is a CompSettingAcceleratorBase, takes its DefaultVisible result.
        /// Outside quick-setting mode it is hidden. Either way its elements and item are refreshed.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue) {
            var childs = ChildAll();

            // With no children there is nothing to show or hide, so the method returns before
            // reading the quick-setting state.
            if (childs == null || childs.Count == 0) {
                FSLogger.InfoC("Child does not exist");
                return;
            }

            var visible = CompSettingCommon.IsQuickSetting();
            FSLogger.InfoC("visible: %s1", visible ? "T" : "F");

            foreach (var child in childs) {
                FSLogger.DebugC("comp ID: %s1", child.ID);
                if (Singleton<CompSettingMultiviewVisible>.GetInstance().IsDisable(child.ID)) {
                    FSLogger.DebugC("Disable comp ID: %s1", child.ID);
                    if (visible) {
                        child.Visible = true;
                        if (child is CompSettingAcceleratorBase csab) {
                            FSLogger.DebugC("Default Visible: %s1", csab.DefaultVisible() ? "T" : "F");
                            child.Visible = csab.DefaultVisible();
                        }
                    } else {
                        child.Visible = false;
                    }

                    child.UpdateElements();
                    child.UpdateItem();
                }
            }
        }

        public override void OnMove(int from, int to) {
            base.OnMove(from, to);
            FSLogger.DebugC("RequestMove : %d1 %d2", from, to);
            // Keeps the shared list manager's current list in step with the move, after the base
            // class has handled it.
            Singleton<CompSettingListManager>.GetInstance().UpdateCurrentList(from, to);
        }

        #region Destructor

        /// <summary>
        /// Destructor of CompSettingLayer Class.
        /// </summary>
        ~CompSettingLayer() {
            FSLogger.DebugC("Destructor");
        }

        #endregion
    }
}
