namespace Tizen.TV.FLUX.Component
{
    public partial class Bridge
    {
        /// <summary>A group was added at the end: the list takes all its items again.</summary>
        public void NotifyGroupAdded() => NotifyDataReset();

        /// <summary>A group's title changed: the list takes all its items again.</summary>
        public void NotifyTitleChanged(int groupIndex) => NotifyDataReset();
    }
}
