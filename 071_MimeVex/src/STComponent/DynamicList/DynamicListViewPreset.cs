/*
 * Builds the dynamic list view's element tree: a root linear layout filling its parent holds a
 * vertical scroll view, which holds a linear group list layout. Each element is registered under a
 * dash-separated key whose depth matches its nesting, plus a name.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace MimeVex.STComponent.DynamicList
{
    /// <summary>
    /// This class is to declare DynamicListView's Plane Components.
    /// </summary>
    class DynamicListViewPreset : PresetBase
    {
        public DynamicListViewPreset() : base()
        {
            var rootLayout = new Layout(LayoutTypes.Linear);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            AddToElementTree("1-1", rootLayout, "RootLayout");

            // The transparent background and zero unit margin mean the scroll view adds no visible
            // frame or spacing of its own around the groups.
            var scrollView = new ScrollView("Vertical")
            {
                BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f),
                UnitMargin = (Extents)(ushort)0
            };
            scrollView.ExpandClippingWidthToUIArea = true;
            scrollView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            scrollView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.Add(scrollView);
            AddToElementTree("1-1-1", scrollView, "ScrollView");

            var groupListLayout = new Layout(LayoutTypes.Linear);
            groupListLayout.LayoutParam.ItemGap = 0;
            groupListLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // The height fits the contents, so this layout grows with its groups and can become
            // taller than the scroll view that holds it.
            groupListLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToContents;
            scrollView.Add(groupListLayout);
            AddToElementTree("1-1-1-1", groupListLayout, "GroupListLayout");
        }
    }
}
