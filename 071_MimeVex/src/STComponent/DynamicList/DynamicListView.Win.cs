/*
 * Property setters for the item factory and the group list. Both end in a full
 * RebuildGroupLayouts, so setting either one recreates every group.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using Tizen.NUI;
using Tizen.TV.FLUX;
using ZenlaLix.Common;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.Internal;

namespace MimeVex.STComponent.DynamicList
{
    public partial class DynamicListView
    {
        public DynamicComponentFactory DataTemplate { get => dataTemplate; set => SetDataTemplate(value);  }
        public IList<IDynamicGroupViewModel> DataContext { get => dataContext; set => BindDataContext(value); }

        private void SetDataTemplate(DynamicComponentFactory newDataTemplate)
        {
            Logger.Start();
            // A null factory is replaced with a default DynamicComponentFactory instead of being
            // rejected.
            if (null == newDataTemplate)
            {
                Logger.Error("Attempt to set DataTemplate with null. use defaulted DataTemplate");
                newDataTemplate = new DynamicComponentFactory();
            }
            dataTemplate = newDataTemplate;
            RebuildGroupLayouts();
            Logger.End();
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old list to the new one, but only for
        /// lists that raise it. A plain IList gets this single rebuild, and later edits to it are
        /// not tracked.
        /// </summary>
        private void BindDataContext(IList<IDynamicGroupViewModel> newDataContext)
        {
            Logger.Start();
            if (null != dataContext)
            {
                if (dataContext is INotifyCollectionChanged maybeNotifyCollection)
                {
                    maybeNotifyCollection.CollectionChanged -= DataContextCollectionChanged;
                }
            }
            dataContext = newDataContext;
            if (null != dataContext)
            {
                if (dataContext is INotifyCollectionChanged maybeNotifyCollection)
                {
                    maybeNotifyCollection.CollectionChanged += DataContextCollectionChanged;
                }
            }
            RebuildGroupLayouts();
            Logger.End();
        }
    }
}
