using MobileBFF.Domain.FileProvider.Model;
using System.Collections.Generic;

namespace MobileBFF.Domain.FileProvider
{
    /// <summary>
    /// Disposable, so a holder must dispose it; requests issued after disposal have no defined
    /// result here.
    /// </summary>
    public interface IFileProviderService : System.IDisposable
    {
        /// <summary>
        /// Request files from MobileBFF.Tizen
        /// </summary>
        /// <param name="contentInfo">
        /// ContentInfo may contain information about the nature of the requested objects, and who is asking for them, when:
        /// {
        ///     requesterAppId: requesting application ID, optional
        ///     requesterIdentifier: some requester's specific string, optional,
        ///     contentType: e.g. "/ATSC/Section/Cable/0x40/0/0", "Assets/images", "NetCast/iTunes"
        /// }</param>
        /// <param name="requestFiles">file path list.</param>
        /// <param name="readyToUse">file path list that is ready to use.</param>
        void RequestFiles(string contentInfo, List<FilePath> requestFiles, System.Action<string> readyToUse);
    }
}
