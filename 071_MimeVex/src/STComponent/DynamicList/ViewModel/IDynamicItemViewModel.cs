using System.ComponentModel;
using MimeVex.STComponent.DynamicList.Common;

namespace MimeVex.STComponent.DynamicList.ViewModel
{
    /// <summary>
    /// One item of a dynamic list: the card template (ViewType) the list's factory makes for it and
    /// the cells it spans in its group's table.
    /// </summary>
    public interface IDynamicItemViewModel : INotifyPropertyChanged
    {
        string ViewType { get; }

        ItemGridSize GridSize { get; }
    }
}
