namespace Tizen.TV.FLUX.Component
{
    public partial class ButtonDropDown
    {
        /// <summary>The option shown as chosen: the one that takes the focus when the list opens.</summary>
        public int ListOptionSelectItemIndex
        {
            get => ListOptionFocusedItemIndex;
            set => ListOptionFocusedItemIndex = value;
        }
    }
}
