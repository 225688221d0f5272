/*
 * View models for a grouped dynamic list and for picking a group layout from the window width. A
 * group holds its items and layout values and raises PropertyChanged for each value that changes;
 * ApplyStyle in DynamicCollectionHelper fills those values from a style parameter set.
 * DynamicListGroupStyleSelector subscribes to window resizes when constructed and recomputes which
 * parameter set fits the width. It announces CurrentStyle only when that set changes, and Dispose
 * removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using MimeVex.STComponent.DynamicList.ViewModel;

namespace MimeVex.STComponent.ViewModels.Generals
{
    class DynamicListViewModel : ObservableCollection<IDynamicGroupViewModel>
    {
    }

    /// <summary>
    /// Fixes the item list type to an ObservableCollection, so adding or removing items raises
    /// collection change events for bound views.
    /// </summary>
    public class DynamicListGroupViewModel : DynamicListGroupViewModel<ObservableCollection<IDynamicItemViewModel>>
    {
    }

    /// <summary>
    /// Generic over the item list so a caller can choose the collection type; the new() constraint
    /// lets the field initializer build an empty list for each group.
    /// </summary>
    public class DynamicListGroupViewModel<ItemList> : IDynamicGroupViewModel where ItemList : IList<IDynamicItemViewModel>, new()
    {
        private string title = string.Empty;
        private bool hasDivider = false;
        private bool hasTitle = false;
        private int itemHeight = 0;
        private int itemGap = 0;
        /// <summary>
        /// Groups start with four columns; every other layout value starts at zero, false or empty
        /// until a style is applied.
        /// </summary>
        private int columnCount = 4;
        private int groupGap = 0;
        private Padding tablePadding = new Padding();
        /// <summary>
        /// Created once and never reassigned, so Items and List always return the same instance.
        /// </summary>
        ItemList items = new ItemList();

        /// <summary>
        /// Each setter below compares first and raises PropertyChanged only when the value differs,
        /// so assigning the same value again refreshes no bindings.
        /// </summary>
        public bool HasDivider
        {
            get => hasDivider;
            set
            {
                if (hasDivider != value)
                {
                    hasDivider = value;
                    InvokePropertyChanged(nameof(HasDivider));
                }
            }
        }

        public bool HasTitle
        {
            get => hasTitle;
            set
            {
                if (hasTitle != value)
                {
                    hasTitle = value;
                    InvokePropertyChanged(nameof(HasTitle));
                }
            }
        }

        public string Title
        {
            get => title;
            set
            {
                if (title != value)
                {
                    title = value;
                    InvokePropertyChanged(nameof(Title));
                }
            }
        }

        public int ItemHeight
        {
            get => itemHeight;
            set
            {
                if (itemHeight != value)
                {
                    itemHeight = value;
                    InvokePropertyChanged(nameof(ItemHeight));
                }
            }
        }

        public int ItemGap
        {
            get => itemGap;
            set
            {
                if (itemGap != value)
                {
                    itemGap = value;
                    InvokePropertyChanged(nameof(ItemGap));
                }
            }
        }

        public int ColumnCount
        {
            get => columnCount;
            set
            {
                if (columnCount != value)
                {
                    columnCount = value;
                    InvokePropertyChanged(nameof(ColumnCount));
                }
            }
        }

        public int GroupGap
        {
            get => groupGap;
            set
            {
                if (groupGap != value)
                {
                    groupGap = value;
                    InvokePropertyChanged(nameof(GroupGap));
                }
            }
        }

        public Padding TablePadding
        {
            get => tablePadding;
            set
            {
                if (tablePadding != value)
                {
                    tablePadding = value;
                    InvokePropertyChanged(nameof(TablePadding));
                }
            }
        }

        /// <summary>
        /// Items exposes the list through the interface that the lookup helpers search; List gives
        /// the concrete type for callers that need it.
        /// </summary>
        public IList<IDynamicItemViewModel> Items => items;
        public ItemList List => items;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public so other code can raise a notice for any named property of this group.
        /// </summary>
        public void InvokePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Keeps the last known window size and maps it to one of the style's parameter sets, notifying
    /// listeners when the chosen set changes.
    /// </summary>
    public class DynamicListGroupStyleSelector : INotifyPropertyChanged, IDisposable
    {
        private Style.AppStyle.DynamicListGroupStyle style;
        /// <summary>
        /// Starts at zero size; the constructor replaces it with the real window size right away.
        /// </summary>
        UnitSize lastWindowSize = new UnitSize(0, 0);

        public Style.AppStyle.DynamicListGroupStyle Style
        {
            get => style;
            set
            {
                // Compares the chosen parameters before and after the swap, so a new style that
                // yields the same parameters raises no notice. Before the first style is set the
                // params have no padding to compare, and the first style is always announced.
                object oldStyle = style.LandscapeStyleParam.TablePadding != null ? (object)CurrentStyle : null;
                style = value;
                var newStyle = CurrentStyle;

                if (!object.Equals(oldStyle, newStyle))
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentStyle)));
                }
            }
        }

        /// <summary>
        /// Integer division gives the number of whole cards that fit across the window. For
        /// example, a window that fits 4 cards picks the landscape style. Counts of 2, 4 and 5 have
        /// their own styles; any other count uses landscape. Before Style is set, this gives empty
        /// params whose TablePadding is null.
        /// </summary>
        public Style.AppStyle.DynamicListGroupStyleParam CurrentStyle => (lastWindowSize.Width / (global::MimeVex.Style.NormalCard.Size.Width + global::MimeVex.Style.Layout.Card_Item_Gap)) switch
        {
            2 => style.PortraitStyleParam,
            4 => style.LandscapeStyleParam,
            5 => style.WideLandscapeStyleParam,
            _ => style.LandscapeStyleParam,
        };

        /// <summary>
        /// Reads the size before subscribing, so CurrentStyle already reflects the window when
        /// Style is first set. The subscription keeps this object reachable from the window's event
        /// until Dispose removes it.
        /// </summary>
        public DynamicListGroupStyleSelector()
        {
            lastWindowSize = TVWindow.GetWindowUnitSize(global::Tizen.NUI.Window.Instance);
            Tizen.NUI.Window.Instance.Resized += OnWindowResized;
        }

        /// <summary>
        /// Takes the selection before and after updating the size. A resize that keeps the same
        /// whole-card count, and so the same parameter set, raises nothing.
        /// </summary>
        private void OnWindowResized(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            var oldStyle = CurrentStyle;
            lastWindowSize = TVWindow.GetWindowUnitSize(global::Tizen.NUI.Window.Instance);
            var newStyle = CurrentStyle;

            if (!object.Equals(oldStyle, newStyle))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentStyle)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// The disposedValue flag makes repeated calls do nothing; the handler is removed only on
        /// the disposing path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Tizen.NUI.Window.Instance.Resized -= OnWindowResized;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
