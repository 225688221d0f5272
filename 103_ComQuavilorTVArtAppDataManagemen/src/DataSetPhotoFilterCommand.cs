/*
 * Saves a photo filter choice for one content in the database and exposes the result of that save
 * as the command's State. A photo-filter KPI event is then sent whether or not the save succeeded.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataSetPhotoFilterCommand : CommandBase
    {
        private readonly string contentID;
        private readonly string photoFilter;
        public DataSetPhotoFilterCommand(string contentID, string photoFilter)
        {
            this.contentID = contentID;
            this.photoFilter = photoFilter;
        }

        public override void Execute()
        {
            ArtLog.E("contentID : " + contentID + " , photoFilter : " + photoFilter);
            // State holds whatever SetPhotoFilter returns, so callers read the save outcome from
            // it.
            State = DBControl.Instance.SetPhotoFilter(contentID, photoFilter);
            SendPhotoFilterKPI();
        }

        public override string ToString()
        {
            return "DataSetPhotoFilterCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }

        /// <summary>
        /// Unlike the matte KPI, no try/catch surrounds this send, so an exception here leaves
        /// Execute.
        /// </summary>
        private void SendPhotoFilterKPI()
        {
            KPILog.Instance.EV026_PHOTO_FILTER.Filter = photoFilter;
            KPILog.Instance.EV026_PHOTO_FILTER.SendKPILog(KPIServiceType.Art);
        }
    }
}
