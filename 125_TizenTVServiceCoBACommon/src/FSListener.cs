/*
 * Adapts two ways of hearing about a finished download, a result delegate or an older interface
 * listener, to one Invoke call. Each constructor sets only one of the two, so one of them fires.
 * The interface listener receives true when the result is Success or Equal and false otherwise.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    public class FSListener {
        public delegate void OnFSDownloadComplete(FSDLResult result, FSDownloadManager.FSUrl url);
        internal OnFSDownloadComplete listenerDownloadComplete = null;
        internal IFSDownloadManagerListener listenerDownloadManagerOld = null;

        public FSListener(OnFSDownloadComplete listener)
        {
            listenerDownloadComplete = listener;
        }

        internal FSListener(IFSDownloadManagerListener listener)
        {
            listenerDownloadManagerOld = listener;
        }

        internal void Invoke(FSDLResult result, FSDownloadManager.FSUrl url)
        {
            // Both listeners are checked, the interface one first, so an instance holding both
            // would notify both in that order.
            IFSDownloadManagerListener listenerOld = listenerDownloadManagerOld;
            if( listenerOld != null ){
                listenerOld.OnDownloadComplete( result == FSDLResult.Success || result == FSDLResult.Equal , url);
            }
            listenerDownloadComplete?.Invoke( result, url );
        }
    }
}
