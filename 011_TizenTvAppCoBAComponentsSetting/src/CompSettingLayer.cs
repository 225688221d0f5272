/*
 * Hosts the main setting layer component, whose children come from CompSettingLayerList and whose
 * single element is SettingLayerElement. The constructor registers the instance with the
 * CompSettingListManager singleton. Run subscribes to two string config keys and OnExit
 * unsubscribes them, so change callbacks are tied to the span between those calls. When either key
 * changes, OnChange re-evaluates the visibility of children flagged by
 * CompSettingMultiviewVisible. OnMove forwards reorder requests to the list manager.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingLayer : Component, IConfigStrListener
    {
        public static readonly string CLASS_ID = "s/setting.layer";

        public CompSettingLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("Constructor");
            Elements = new Element[]
            {
                    new SettingLayerElement(this)
            };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompSettingLayerList());

            Singleton<CompSettingListManager>.GetInstance().SetLayerComponent(this);

        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // Both keys have matching unregister calls in OnExit, so adding a key here needs a
            // matching removal there.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(StrKey.CONFIG_STR_EASTER_SOUND_STATUS, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(StrKey.CONFIG_STR_MULTIVIEW_EASTER_SOUND_STATUS, this);
        }

        public override void OnExit()
        {
            base.OnExit();

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(StrKey.CONFIG_STR_EASTER_SOUND_STATUS, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(StrKey.CONFIG_STR_MULTIVIEW_EASTER_SOUND_STATUS, this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingLayer(parent, instanceId);
        }

        /// <summary>
        /// Either subscribed key lands here, and visibility is recomputed from
        /// CompSettingCommon.IsQuickSetting rather than from changedValue.
        /// </summary>
        public void OnChange(StrKey key, string changedValue)
        {
            var children = ChildAll();
            if (children == null || children.Count == 0)
            {
                FSLogger.InfoC("Child does not exist");
                return;
            }

            var visible = CompSettingCommon.IsQuickSetting();
            FSLogger.InfoC("visible: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, visible ? "T" : "F");

            foreach (var child in children)
            {
                FSLogger.DebugC("comp ID: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, child.ID);

                // Only children that the multiview visibility singleton reports as disabled are
                // touched; all others keep their current Visible state and are not refreshed.
                if (Singleton<CompSettingMultiviewVisible>.GetInstance().IsDisable(child.ID))
                {
                    FSLogger.DebugC("Disable comp ID: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, child.ID);

                    if (visible)
                    {
                        child.Visible = true;
                        // Accelerator children override the true set above with their own default,
                        // so DefaultVisible returning false keeps such a child hidden even in
                        // quick-setting mode.
                        if (child is CompSettingAcceleratorBase obj)
                        {
                            FSLogger.DebugC("Default Visible: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, obj.DefaultVisible() ? "T" : "F");
                            child.Visible = obj.DefaultVisible();
                        }
                    }
                    else
                    {
                        child.Visible = false;
                    }
                    child.UpdateElements();
                    child.UpdateItem();
                }
            }
        }

        public override void OnMove(int from, int to)
        {
            base.OnMove(from, to);
            FSLogger.DebugC("RequestMove : %d1 %d2", from, to);
            // Passes the same from/to indices to the list manager whose current list
            // CompSettingLayerList.GetItems reads when building children.
            Singleton<CompSettingListManager>.GetInstance().UpdateCurrentList(from, to);
        }

        ~CompSettingLayer()
        {
            FSLogger.DebugC("Destructor");
        }
    }
}
