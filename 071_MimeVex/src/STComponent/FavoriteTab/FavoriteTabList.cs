/*
 * Wraps one DynamicListView in a linear layout. The list view's template and its group view models
 * pass straight through the DataTemplate and DataContext properties, and ListView exposes the
 * inner view itself.
 */
using MimeVex.STComponent.DynamicList;
using MimeVex.STComponent.DynamicList.Card;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.FavoriteTab
{
    public class FavoriteTabList : Layout
    {
        public DynamicComponentFactory DataTemplate
        {
            get
            {
                return listView.DataTemplate;
            }
            set
            {
                listView.DataTemplate = value;
            }
        }

        public IList<DynamicList.ViewModel.IDynamicGroupViewModel> DataContext
        {
            get
            {
                return listView.DataContext;
            }
            set
            {
                listView.DataContext = value;
            }
        }

        public DynamicListView ListView
        {
            get
            {
                return listView;
            }
        }

        private DynamicListView listView;

        #region DisposeManage
        private bool disposedValue = false;
        #endregion /* End of DisposeManage */

        public FavoriteTabList() : base(LayoutTypes.LinearLayout)
        {
            // The list view is set not to take focus itself. It is 108 units high and sized to fit
            // its children.
            listView = new DynamicListView("C_Smartthings_DynamicList")
            {
                UnitSize = new UnitSize(MimeVex.Style.Layout.List_Width, 108),
                Focusable = false,
                LayoutParam = new FluxLayoutParam()
                {
                    WidthResizePolicy = ResizePolicyTypes.FitToChildrenS,
                    HeightResizePolicy = ResizePolicyTypes.FitToChildrenS
                },
                ListPadding =
                {
                    Top = MimeVex.Style.Layout.List_Padding_Top
                }
            };

            Add(listView);
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // The disposedValue flag makes the list view's disposal happen at most once.
            // base.Dispose still runs on every call.
            if (!disposedValue)
            {
                // The child list view is disposed only on explicit disposal, not on other dispose
                // types.
                if (type == Tizen.NUI.DisposeTypes.Explicit)
                {
                    listView?.Dispose();
                }
                disposedValue = true;
            }
            base.Dispose(type);
        }
    }
}
