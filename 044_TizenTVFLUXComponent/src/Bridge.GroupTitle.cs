namespace Tizen.TV.FLUX.Component
{
    public partial class Bridge
    {
        /// <summary>The view of a group's title (type from the bridge); null: the group has no title view.</summary>
        public virtual Component OnCreateGroupTitle(string titleType) => null;

        /// <summary>Fills a title view made by OnCreateGroupTitle for a group.</summary>
        public virtual void OnBindGroupTitle(Component titleView, int groupIndex)
        {
        }
    }
}
