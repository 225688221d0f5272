/*
 * Clears content lists for every category whose sub-category type is Personal. The categories are
 * looked up first, and that list is the only input to the deletion.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataDeleteContentListCommand : CommandBase
    {
        internal DataDeleteContentListCommand()
        {
            
        }

        public override void Execute()
        {
            ArtLog.E($"+");
            DBControl.Instance.GetCategoryItemBySubCategoryType(out var categoryList, ServerDefine.SubCategoryType.Personal);
            DBControl.Instance.DeleteContentListByCategoryID(categoryList);
            ArtLog.E($"-");
        }

        public override string ToString()
        {
            return "DataDeleteContentListCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
