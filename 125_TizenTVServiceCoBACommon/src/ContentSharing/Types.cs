using System;

namespace Tizen.TV.Service.ContentSharing
{
    /// <summary>
    /// Where a ContentResolver runs. In every mode the resolver loads the content providers into its
    /// own process; the mode only tells who the resolver serves.
    /// </summary>
    public enum RuntimeMode
    {
        /// <summary>An app that uses a provider directly (the default).</summary>
        RUNTIME_MODE_CP = 0,
        /// <summary>A service app.</summary>
        Service,
        /// <summary>An app that starts a transfer with a peer.</summary>
        Initiator,
        /// <summary>The content sharing service, which answers its clients over its IPC port.</summary>
        ContentSharingService,
    }

    /// <summary>
    /// How a client wants the framework to keep what a provider fetches for it.
    /// </summary>
    [Flags]
    public enum CacheMode
    {
        /// <summary>Nothing is kept: every request goes to the source.</summary>
        CACHE_MODE_LIVE = 0,
        ContentListing = 1,
        SimpleFileInfo = 2,
        SearchSerial = 4,
        OverWriteAcrossRequest = 8,
    }

    /// <summary>
    /// What a provider reports to its listeners. The API grew over the years, so several names stand
    /// for one event: the callers of each generation keep theirs.
    /// </summary>
    public enum ContentProviderEventType
    {
        /// <summary>The provider is there for a new listener, or its state changed.</summary>
        Changed = 0,
        /// <summary>The provider reached its source (connected and logged in).</summary>
        Connect,
        CONNECTED = Connect,
        /// <summary>The provider lost its source.</summary>
        Disconnect,
        /// <summary>The provider waits for its peer: Params["d2d_info"] tells the peer where and how to connect.</summary>
        ReadyToUse,
        READY_TO_USE = ReadyToUse,
        Ready = ReadyToUse,
        Response = ReadyToUse,
        D2D_READY_TO_USE = ReadyToUse,
        CONTENT_PROVIDER_INFO = ReadyToUse,
        /// <summary>Content arrived or a source appeared (Params: filePath, totalCount, UsbMountPath ...).</summary>
        Added,
        ADDED = Added,
        Download = Added,
        CPET_IL_COMPLETED_BY_CONTENT = Added,
        /// <summary>A source went away.</summary>
        Removed,
        REMOVED = Removed,
        /// <summary>The provider failed; ErrorInfo tells why when it is known.</summary>
        Error,
        ERROR = Error,
        ErrorConnect = Error,
    }

    /// <summary>
    /// The kind of a request; a done event carries the kind of the request it answers.
    /// </summary>
    public enum RequestType
    {
        Insert = 0,
        Query,
        QueryDone = Query,
        Update,
        Delete,
        Refresh,
        CopyTo,
        SEND = CopyTo,
    }

    /// <summary>
    /// The data operations of the service's IPC, one a function.
    /// </summary>
    public enum SqlType
    {
        Insert = 0,
        Query,
        Update,
        Delete,
        Refresh,
        CopyTo,
    }

    /// <summary>
    /// Why a request failed; None while it runs and when it succeeded.
    /// </summary>
    public enum ErrorType
    {
        None = 0,
        InternalError,
        /// <summary>The request was given up: cancelled, or its source gave no result.</summary>
        Aborted,
        UNKNOWN_ERROR,
        EXCEPTION_OCCURED,
    }

    /// <summary>
    /// What the query of a SqlUri lists: "CID=a,b" content ids, "FileId=a,b" file ids of a peer.
    /// </summary>
    public enum UriQueryType
    {
        None = 0,
        CIDList,
        FileId,
    }

    /// <summary>
    /// The names of the values a provider gives for one content (ContentInfoKeyList).
    /// </summary>
    public enum ContentInfoKey
    {
        FileType = 0,
        Length,
        Filename,
        FullPath,
        LocalFullPath,
        UsbMountPath,
    }

    /// <summary>
    /// What one content is.
    /// </summary>
    public enum FileType
    {
        Directory = 0,
        File,
    }
}
