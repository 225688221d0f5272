/*
 * Registers the D2D content provider with the version manager supplied by the host. It pairs the
 * provider ID with an agent built from ContentProviderD2D's Alloc, the value 1 and the provider
 * info, and a rejected registration is only logged.
 */
using Tizen.TV.Service.ContentSharing.Provider;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public sealed class Factory : IContentProviderFactory
    {
        public bool GetContentProvider(ref IContentProviderVersionManager cpvm)
        {
            FSLogger.Info();

            //IContentProviderFactory.getContentProviderInfo() 함수 호출에 의해 제공되는 정보
            bool ret = cpvm.Add(ContentProviderD2D.CONTENT_PROVIDER_ID,
                                new ContentProviderAgent(ContentProviderD2D.Alloc, 1, ContentProviderD2D.CONTENT_PROVIDER_INFO));

            if (!ret)
            {
                FSLogger.Error( "Add Ftp Plugin failed : [" + ContentProviderD2D.CONTENT_PROVIDER_ID + "]" );
            }

            //Add 함수의 실패 여부에 상관없이 항상 True를 리턴한다
            return true;
        }
    }
}
