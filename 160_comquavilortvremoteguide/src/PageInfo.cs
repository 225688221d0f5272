/*
 * Plain value record of a page's name, id, position, row and column.
 */
namespace com.quavilor.tv.remoteguide
{
    public struct PageInfo
    {
        public string Name;
        public string Id;
        public int Pos;
		public int Row;
		public int Col;
    }
}
