/*
 * Registers the FTP content provider: it wraps ContentProviderFtp.Alloc with the provider's id and
 * info in a ContentProviderAgent, adds it to the version manager, logs an error if Add fails, and
 * returns true either way.
 */
using Tizen.TV.Service.ContentSharing.Provider;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public sealed class Factory : IContentProviderFactory
    {
        public bool GetContentProvider(ref IContentProviderVersionManager cpvm)
        {
            FSLogger.Info("");
            bool bSuccess = cpvm.Add(ContentProviderFtp.CONTENT_PROVIDER_ID, new ContentProviderAgent(ContentProviderFtp.Alloc, 1, ContentProviderFtp.CONTENT_PROVIDER_INFO));
            if (!bSuccess)
            {
                FSLogger.Error("Add Ftp Plugin failed : [" + ContentProviderFtp.CONTENT_PROVIDER_ID + "]");
            }
            return true;
        }
    }
}
