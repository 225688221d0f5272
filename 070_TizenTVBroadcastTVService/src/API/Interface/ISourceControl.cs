/*
 * Declares the input source calls: setting a source with or without a service id; reading the
 * current source, its state and the status of a list of sources; deactivating it; previewing a
 * source and reading the source held before the preview; and getting or setting the
 * picture-by-picture layout, source count, order and focus, and the multi-screen order.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// The input source of one profile and sub id, and the picture-by-picture layout.
    /// </summary>
    public interface ISourceControl : IDisposable
    {
        int SetSource(Source sourcetype, string appID = "NoAppId");
        int SetSource(Source sourcetype, ulong serviceid, string appID = "NoAppId");
        int GetCurrentSourceInfo(ref Source source);
        int GetSourceState(ref SourceState sourceState);
        /// <summary>
        /// The status map is passed by ref, so the call can hand back a different dictionary from
        /// the one passed in.
        /// </summary>
        int CheckSourceStatus(List<Source> sources, ref SortedDictionary<Source, SourceStatus> status);
        int DeactivateSource();
        int SetPBPLayout(string layout);
        int GetPBPLayout(ref string layout);
        int SetPBPSourceCount(uint sourceCount);
        int GetPBPSourceCount(ref uint sourceCount);
        int SetPBPSourceOrder(uint sourceOrder);
        int GetPBPSourceOrder(ref uint sourceOrder);
        int SetPBPFocus(uint focus, FocusType focusType);
        int GetPBPFocus(ref uint focus, FocusType focusType);
        int SetPreviewSource(Source sourceType, string appID = "NoAppId");
        int SetPreviewSource(Source sourceType, ulong serviceId, string appID = "NoAppId");
        int GetCurrentSourceInfoBeforePreview(ref Source source);
        int StopPreviewSource();
        int SetMultiScreenOrder(string order);
        int GetMultiScreenOrder(ref string order);
    }
}
