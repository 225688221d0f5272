/*
 * Supplies the shared plumbing for the app's vertical lists built on the FLUX ListV with the
 * P_ListV_01 style. It keeps the backing dataList, the category, the title and a ListBridge that
 * each subclass creates, hands to SetBridge and then wires with SetItemBindAction and the focus
 * setters; those setters do nothing while bridge is null, so the order matters. Native list events
 * become ComponentEventArgs on ListEventHandler: an item change becomes ItemFocused, focus loss
 * becomes CompFocusLost and a click becomes ItemPressed carrying the clicked dataList entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract class ListVBase : Tizen.TV.FLUX.Component.ListV
    {
        public ListBridge bridge;
        public Category currentCategory;
        /// <summary>
        /// A plain delegate field rather than an event; subclasses attach with += and listeners
        /// receive this list as the sender.
        /// </summary>
        public EventHandler<ComponentEventArgs> ListEventHandler;
        public string titleText;
        public List<object> dataList;
        protected int CurrentItemIndex { get; set; } // for restore focus

        public ListVBase(Category categoryInfo, List<object> list, string title = "")
            : base("P_ListV_01")
        {
            Focusable = true;
            currentCategory = categoryInfo;
            dataList = list;
            titleText = title;
            ListEvent += OnListEvent;
            ItemClickEvent += OnListItemClicked;
            BounceBackEnabled = false;
        }

        public abstract void OnItemBindAction(ListBridge.ItemBindData data);

        public void SetItemBindAction()
        {
            bridge?.SetItemBindAction(OnItemBindAction);
        }

        public void SetItemFocusGainedAction()
        {
            bridge?.SetItemFocusGainedAction(OnItemFocusGainedAction);
        }

        public void SetItemFocusLostAction()
        {
            bridge?.SetItemFocusLostAction(OnItemFocusLostAction);
        }

        protected virtual void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            ArtLog.E("List Event type : " + e.EventType.ToString());
            // All four param slots and both data slots are read up front for every event type,
            // before the switch looks at EventType.
            int itemIndex1 = e.param[0];
            int groupindex1 = e.param[1];
            int itemIndex2 = e.param[2];
            int groupindex2 = e.param[3];
            Component itemView1 = e.data[0] as Component;
            Component itemView2 = e.data[1] as Component;

            switch (e.EventType)
            {
                case ListBase.ListEventType.ItemChanged:
                    Tizen.TV.FLUX.Component.ListV list = sender as Tizen.TV.FLUX.Component.ListV;
                    ArtLog.E($"*******************  from:  {itemIndex1}, {groupindex1} {(itemView1)?.Name} to: {itemIndex2}, {groupindex2} {(itemView2)?.Name}....");
                    // A destination of -1 or one without a view raises nothing; otherwise the
                    // dataList entry at groupindex2 is sent as ItemFocused.
                    if (groupindex2 != -1 && itemView2 != null)
                    {
                        // CurrentItemIndex is left unchanged when the source slot is -1.
                        if (groupindex1 != -1)
                            CurrentItemIndex = groupindex2;
                        (list)?.RaiseToTop();
                        ListEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.ItemFocused, dataList[groupindex2], groupindex2));
                    }
                    break;
                case ListBase.ListEventType.FocusLost:
                    ListEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.CompFocusLost, null));
                    break;
                default:
                    break;
            }
        }

        protected virtual void OnListItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            ArtLog.E($"[ListV] Item clicked : index [{e.ItemIndex}]");
            // e.ItemIndex indexes dataList directly, so the clicked entry is forwarded as is to
            // ItemPressed listeners.
            ListEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.ItemPressed, dataList[e.ItemIndex], e.ItemIndex));
        }

        public virtual void OnItemFocusGainedAction(object data) { }

        public virtual void OnItemFocusLostAction(object data) { }
    }
}
