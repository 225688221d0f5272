using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The home's NList: an NList over a layer's bridge that a layer can unbind while it is off
    /// screen (ControlBridge) and whose data changes are drawn only while the layer is on screen
    /// (NotifyDataChanged / NotifyVisibilityChange: a change off screen waits until it shows).
    /// </summary>
    public class FSNList : NList
    {
        private readonly NListBridge homeBridge;
        private bool pendingChange = false;

        public FSNList(NListBridge bridge, LoopMode mode) : base(mode, "P_NListH_01", bridge)
        {
            homeBridge = bridge;
            BindingBridge = bridge != null;
        }

        /// <summary>Whether the list is bound to its bridge now.</summary>
        public bool BindingBridge { get; private set; }

        /// <summary>Whether the layer of the list has the focus (the layer sets it).</summary>
        public new bool Focused { get; set; }

        /// <summary>Whether the list lays itself out again on the next change.</summary>
        public bool NeedUpdateLayout { get; set; } = true;

        /// <summary>Whether the views' visibility in the list is followed (made by the layer when its list is built).</summary>
        public bool VisibilityTracking { get; private set; }

        /// <summary>Binds the list to its bridge (bind) or lets it go (the items' views go with it).</summary>
        public void ControlBridge(bool bind)
        {
            if (bind && !BindingBridge && homeBridge != null)
            {
                BindBridge(homeBridge);
                BindingBridge = true;
                pendingChange = false;
            }
            else if (!bind && BindingBridge)
            {
                UnbindBridge();
                BindingBridge = false;
            }
        }

        public void CreateListVisibilityTracker()
        {
            VisibilityTracking = true;
        }

        public void DestroyListVisibilityTracker()
        {
            VisibilityTracking = false;
        }

        /// <summary>The bridge's data changed: drawn now when the layer is on screen, else when it shows.</summary>
        public void NotifyDataChanged(bool displayed = true)
        {
            if (displayed && BindingBridge)
            {
                pendingChange = false;
                homeBridge?.NotifyDataReset();
            }
            else
            {
                pendingChange = true;
            }
        }

        /// <summary>The layer came on screen (or went): a change kept meanwhile is drawn.</summary>
        public void NotifyVisibilityChange(bool displayed)
        {
            if (displayed && pendingChange)
            {
                NotifyDataChanged(true);
            }
        }

        public void PushBackEnabled(bool enabled)
        {
            if (homeBridge != null)
            {
                homeBridge.ListInfo.PushBackEnabled = enabled;
            }
        }

        public void UseLocalRecycler(bool enabled)
        {
            if (homeBridge != null)
            {
                homeBridge.ListInfo.UseLocalRecycler = enabled;
            }
        }

        /// <summary>The item the list focuses first when it is drawn.</summary>
        public void SetInitFocus(int groupIndex, int itemIndex)
        {
            if (homeBridge != null)
            {
                homeBridge.ListInfo.InitGroupIndex = groupIndex < 0 ? 0 : groupIndex;
                homeBridge.ListInfo.InitItemIndex = itemIndex < 0 ? 0 : itemIndex;
            }
        }

        /// <summary>
        /// Puts the focus on the item (group, item); with closest, on the item of the group nearest
        /// to preFocusPositionX (the x of the item focused before, -1: none). False when the group has no items.
        /// </summary>
        public bool TrySetFocus(int groupIndex, int itemIndex, int preFocusPositionX = -1, bool closest = false)
        {
            NListBridge bridge = GetBridge();
            if (bridge == null || groupIndex < 0 || groupIndex >= bridge.GetGroupCount())
            {
                return false;
            }
            int count = bridge.GetItemCount(groupIndex);
            if (count <= 0)
            {
                return false;
            }
            int target = global::System.Math.Clamp(itemIndex, 0, count - 1);
            if (closest && preFocusPositionX >= 0)
            {
                int best = -1;
                float bestDistance = float.MaxValue;
                for (int i = 0; i < count; i++)
                {
                    Component view = GetLoadedItemView(groupIndex, i);
                    if (view != null)
                    {
                        float distance = global::System.Math.Abs(view.ScreenPosition.X - preFocusPositionX);
                        if (distance < bestDistance)
                        {
                            bestDistance = distance;
                            best = i;
                        }
                    }
                }
                if (best >= 0)
                {
                    target = best;
                }
            }
            SetFocusTo(groupIndex, target);
            // SetFocusTo only moves the list's own focus (and skips an item it has already); the
            // list takes the window's focus here, which shows its focused item.
            if (!HasFocus())
            {
                FocusManager.Instance.SetCurrentFocusView(this);
            }
            return true;
        }

        public void GetCurrentLastFocusIndex(out int groupIndex, out int itemIndex)
        {
            GetFocusedItemIndex(out groupIndex, out itemIndex);
        }

        /// <summary>The x on screen of the item (group, item); -1 when it has no view.</summary>
        public int GetFocusedItemPositionX(int groupIndex, int itemIndex)
        {
            Component view = GetLoadedItemView(groupIndex, itemIndex);
            return view == null ? -1 : (int)view.ScreenPosition.X;
        }

        /// <summary>The focused item's width changed: the list lays out again.</summary>
        public void SetMorphingWidth()
        {
            UpdateLayout();
        }
    }
}
