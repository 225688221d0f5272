// Stand-in for the app control's extra data count as a call (ExtraData.Count()), beside its
// Count property: how many keys the app control carries.
namespace Tizen.Applications
{
    public static class ExtraDataCollectionCount
    {
        public static int Count(this AppControl.ExtraDataCollection collection) => collection.Count;
    }
}
