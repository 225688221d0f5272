namespace Tizen.TV.Service.ViewPlugin.Page
{
    public partial class ListViewModel
    {
        /// <summary>
        /// A place in a list: the group and the item in it, and the list's scroll offset there
        /// (the page layers keep the last focused place of each layer to return to it).
        /// </summary>
        public class Position
        {
            public Position(int group, int item, int offset = 0)
            {
                Group = group;
                Item = item;
                Offset = offset;
            }

            public int Group { get; set; }

            public int Item { get; set; }

            public int Offset { get; set; }
        }
    }
}
