using System;
using Tizen.TV.Service.ContentSharing.Resolver;

namespace Tizen.TV.Service.ContentSharing.Provider
{
    /// <summary>
    /// A content provider plug-in, one instance a client. A request either throws at once (the
    /// client gets the exception) or answers later through its callback with userData, the
    /// Request it serves.
    /// </summary>
    public interface IContentProvider : IDisposable
    {
        void SetListener(IContentProviderListener listener);
        void SetUserConfigurationInfo(UserConfigurationInfo configurationInfo);
        void Insert(SqlInsert sql, IRequestCallback cb, object userData);
        void Query(SqlQuery sql, IRequestCallback cb, object userData);
        void Update(SqlUpdate sql, IRequestCallback cb, object userData);
        void Delete(SqlDelete sql, IRequestCallback cb, object userData);
        void Refresh(SqlRefresh sql, IRequestCallback cb, object userData);
        void CopyTo(SqlCopyTo sql, IRequestCallback cb, object userData);
        /// <summary>An event of the framework the provider registered for (ProviderHelper.Event).</summary>
        void NotifyEvent(string eventType, params object[] param);
    }

    public interface IContentProviderListener
    {
        void OnContentProviderChanged(ContentProviderEventArgs args);
    }

    public interface IRequestCallback
    {
        /// <summary>False when nobody waits for the request (unknown or cancelled).</summary>
        bool OnRequestDone(RequestDoneEventArgs args, object userData);
    }

    /// <summary>
    /// The entry point of a provider plug-in: its class Tizen.TV.Service.ContentSharing.ContentProvider.Factory.
    /// </summary>
    public interface IContentProviderFactory
    {
        /// <summary>Adds the plug-in's providers to cpvm.</summary>
        bool GetContentProvider(ref IContentProviderVersionManager cpvm);
    }

    public interface IContentProviderVersionManager
    {
        /// <summary>False when a provider of that id is there already with the same or a higher version.</summary>
        bool Add(string contentProviderID, ContentProviderAgent agent);
    }

    /// <summary>Makes one instance of a provider.</summary>
    public delegate IContentProvider ContentProviderAlloc(ProviderHelper helper);

    /// <summary>
    /// A provider as its plug-in registers it: how to make one, the framework API version it is
    /// written for, and what it is.
    /// </summary>
    public class ContentProviderAgent
    {
        public ContentProviderAgent(ContentProviderAlloc alloc, int version, ContentProviderInfo info)
        {
            Alloc = alloc;
            Version = version;
            Info = info;
        }

        public ContentProviderAlloc Alloc { get; }
        public int Version { get; }
        public ContentProviderInfo Info { get; }
    }
}
