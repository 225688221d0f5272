using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX drop-down button: shows the chosen item's text and opens a list of items (a
    /// <see cref="ListOption"/>, see ButtonDropDown.List.cs); choosing an item raises
    /// ListOptionItemClickEvent.
    /// </summary>
    public partial class ButtonDropDown : ButtonBase
    {
        public ButtonDropDown(string preset, string name) : base(preset)
        {
            if (name != null)
            {
                Name = name;
            }
            InitElements();
            listOption.ItemClickEvent += (s, e) => ListOptionItemClickEvent?.Invoke(this, e);
        }

        /// <summary>An item of the open list was chosen.</summary>
        public event EventHandler<ListBase.ItemClickEventArgs> ListOptionItemClickEvent;

        /// <summary>The list's items are replaced by <paramref name="items"/>.</summary>
        public void UpdateListOptionData(global::System.Collections.Generic.List<ListOption.ItemData> items)
        {
            listOption.ResetData();
            listOption.AddData(items);
        }
    }
}
