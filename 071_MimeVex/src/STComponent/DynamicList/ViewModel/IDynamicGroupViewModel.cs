using System.Collections.Generic;
using System.ComponentModel;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.DynamicList.ViewModel
{
    /// <summary>
    /// One group of a dynamic list: its items and how its table shows them (optional divider and
    /// title, item height and gaps in units, column count, padding).
    /// </summary>
    public interface IDynamicGroupViewModel : INotifyPropertyChanged
    {
        IList<IDynamicItemViewModel> Items { get; }

        bool HasDivider { get; }

        bool HasTitle { get; }

        string Title { get; }

        int ItemHeight { get; }

        int ItemGap { get; }

        int ColumnCount { get; }

        int GroupGap { get; }

        Padding TablePadding { get; }

        /// <summary>Whether the group shows dimmed (groups that do not say: no).</summary>
        bool Dimmed => false;
    }
}
