/*
 * Registers the local content provider with the version manager passed in, pairing its ID with an
 * agent built from its allocator, the number 1 and its info.
 */
using Tizen.TV.Service.ContentSharing.Provider;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
	/// <summary>
	/// Plug-in main factory class
	/// </summary>
	public sealed class Factory : IContentProviderFactory
	{
		/// <summary>
		///  Factory Entry point
		/// </summary>
		public bool GetContentProvider(ref IContentProviderVersionManager cpvm)
		{
			FSLogger.Info("GetContentProvider");


			// Set information
            bool w = cpvm.Add(ContentProviderLocal.CONTENT_PROVIDER_ID, new ContentProviderAgent(ContentProviderLocal.Alloc, 1, ContentProviderLocal.CONTENT_PROVIDER_INFO));

			// A failed Add is only logged here.
			if(!w)
			{
				FSLogger.Error("Add Local Plugin failed : [" + ContentProviderLocal.CONTENT_PROVIDER_ID + "]");
			}
			// Returns true even when Add failed.
			return true;
		}
	}
}
