/*
 * Builds a fixed-size vertical stack of membership rows for a popup's custom area, one row per
 * SubscriptionInfo in the popup data, and gives a read-out string that starts with a
 * subscription-plan label. The constructor fills itemList and the inner layout together. Because
 * of that, Dispose can unparent and dispose every row, then release the inner layout, and finally
 * call the base class.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using ArtAppTextResources;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class FreeTrialPopupCustomArea : BasePopupCustomArea
    {
        private Layout layout;
        private List<Layout> itemList = new List<Layout>();

        public FreeTrialPopupCustomArea(Popup.CustomArea data) : base(data)
        {
            layout = new Layout(LayoutTypes.VerticalArrayFixSize)
            {
                UnitSize = data.CustomSize
            };
            layout.LayoutParam.ItemGap = 1;
            for (int i = 0; i < data.ItemList.Count; i++)
            {
                // Entries of other types are skipped, so no SubscriptionInfo entries means an
                // empty layout and no rows to read out.
                if (data.ItemList[i] is SubscriptionInfo info)
                {
                    PopupMemebershipItem item = new PopupMemebershipItem(info.PlanTitle, info.DisplayPrice);
                    itemList.Add(item);
                    layout.Add(item);
                }
            }
            Add(layout);
            UpdateLayout();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                ArtLog.D("Dispose FreeTrialPopupCustomArea");
                // Each row leaves the inner layout before being disposed, and the layout is
                // released after the loop.
                foreach (var item in itemList)
                {
                    item.Unparent();
                    item.Dispose();
                }
                UIUtil.DisposeAndErase<Layout>(ref layout);
            }
            //You must call base.Dispose(type) just before exit.
            base.Dispose(type);
        }

        public override string GetTTSString()
        {
            string ttsstr = string.Empty;
            // The label prefix is always present, so with rows A at p1 the result is ", label, A,
            // p1, ", and with no rows it is just ", label, ".
            ttsstr = ", " + Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + ", ";
            foreach (var item in itemList)
            {
                ttsstr += (item as PopupMemebershipItem)?.GetTitle() + ", ";
                ttsstr += (item as PopupMemebershipItem)?.GetPrice() + ", ";
            }
            return ttsstr;
        }
    }
}
