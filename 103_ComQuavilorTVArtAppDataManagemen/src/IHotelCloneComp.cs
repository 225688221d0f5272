/*
 * Component that backs up to, and restores from, a given path, each call reporting success.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public interface IHotelCloneComp
    {
        bool BackUp(string strPath);

        bool Restore(string strPath);
    }
}
