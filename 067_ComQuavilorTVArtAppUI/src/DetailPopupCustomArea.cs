/*
 * Builds a fixed-size vertical stack of membership rows for a popup's custom area, one row per
 * SubscriptionInfo found in the popup data, and gives a read-out string made from each row's title
 * and price. The constructor fills itemList and the inner layout together. Because of that,
 * Dispose can unparent and dispose every row, then release the inner layout, and finally hand off
 * to the base class.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class DetailPopupCustomArea : BasePopupCustomArea
    {
        private Layout layout;
        private List<Layout> itemList = new List<Layout>();

        public DetailPopupCustomArea(Popup.CustomArea data) : base(data)
        {
            layout = new Layout(LayoutTypes.VerticalArrayFixSize)
            {
                UnitSize = data.CustomSize
            };
            layout.LayoutParam.ItemGap = 1;
            for (int i = 0; i < data.ItemList.Count; i++)
            {
                // Entries of any other type are skipped, so itemList can be shorter than
                // data.ItemList, and with no SubscriptionInfo entries the layout stays empty.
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
               ArtLog.D("Dispose ArtDetailPopupCustomArea");
                // Each row leaves the inner layout before being disposed, and the layout itself is
                // released afterwards.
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
            foreach (var item in itemList)
            {
                // Each row adds "title, price, ", so plans A at p1 and B at p2 give "A, p1, B, p2,
                // " with a trailing separator, and no rows give the empty string.
                ttsstr += (item as PopupMemebershipItem)?.GetTitle() + ", ";
                ttsstr += (item as PopupMemebershipItem)?.GetPrice() + ", ";
            }
            return ttsstr;
        }
    }
}
