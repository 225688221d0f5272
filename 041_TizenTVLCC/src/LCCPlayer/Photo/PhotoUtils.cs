/*
 * Callback signatures for photo download start, completion with its list, cancellation and reset.
 */
using System.Collections.Generic;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
    public delegate void PhotoDownloadStart();
    public delegate void PhotoDownloadDone(List<DownloadInfo> e);
    public delegate void PhotoDownloadCancel(DownloadCancelInfo e);
    public delegate void PhotoReset();
}
