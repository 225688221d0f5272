/*
 * Base class for providers that bridge the content-sharing resolver and the mobile notification
 * channel. A subclass sets ConfigInfo and then calls InitializeCoSS. That call replaces any
 * existing resolver and queues its creation on FSEventManager, which moves state from Waiting to
 * Created only if nothing has changed state in the meantime. responseToMobile turns resolver
 * outcomes into JSON messages that carry the request_id from ConfigInfo.AmbientUserData and sends
 * them over IoTNotificationControl. The listener callbacks are empty here, for subclasses to
 * override.
 */
using System;
using System.Linq;
using Com.Quavilor.TV.CLServerConnectionLCC;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing;
using Tizen.TV.Service.ContentSharing.Resolver;

namespace PhotoCommonLCC
{
    public class ContentConnectProvider : IContentResolverListener, IDisposable
    {
        /// <summary>
        /// Goes Initial → Waiting → Created, or to Disposed; the queued creation step reads it to
        /// decide whether to run.
        /// </summary>
        public ContentResolverState state { get; private set; }
        private UserConfigurationInfo ucInfo = new UserConfigurationInfo();

        /// <summary>
        /// Quavilor Specific Infomation from Application Manager
        /// </summary>
        protected AppConfigInfo ConfigInfo;

        /// <summary>
        /// ContentResolver instance
        /// </summary>
        private ContentResolver cr;

        public ContentConnectProvider()
        {
            LOG.E("ContentConnectProvider");
            state = ContentResolverState.Initial;
        }

        /// <summary>
        /// Requires ConfigInfo to be set beforehand, since it reads Package_Name and
        /// AmbientUserData (a null AmbientUserData becomes "").
        /// </summary>
        protected void InitializeCoSS()
        {
            if (cr != null)
            {
                cr.Dispose();
                cr = null;
            }

            ucInfo = new UserConfigurationInfo
            {
                PackageName = ConfigInfo.Package_Name,  // Obligatory
                ContentProviderID = "d2d-provider",
                CacheMode = CacheMode.CACHE_MODE_LIVE,
                CachePath = Sso.GetGuid(),
                HostInfo = new Dictionary<string, string>() { { "content_info", ConfigInfo.AmbientUserData ?? "" } }
            };
            
            // Set before queuing so the delegate can detect a Dispose that lands first; in that
            // case state is no longer Waiting, and no resolver is created.
            state = ContentResolverState.Waiting;
            FSEventManager.Send(delegate(FSEventManager.Object obj) 
            {
                if (ContentResolverState.Waiting == state)
                {
                    cr = new ContentResolver(this, ucInfo, RuntimeMode.RUNTIME_MODE_CP);
                    state = ContentResolverState.Created;
                    LOG.E("ContentResolver is created");
                }
                else
                {
                    LOG.E("Wrong ContentResolver state " + state);
                }
            }, null, FSEventManager.Priority.HIGH, "InitializeCoSS");
        }

        /// <summary>
        /// For every handled type, AmbientUserData must be JSON with a request_id field.
        /// LaunchContentApp places response under "config". Both photo-info types use the event
        /// name update_photo_info and differ only in stat ("ok" or "ready"). Any other type sends
        /// nothing.
        /// </summary>
        protected void responseToMobile(ResponseEventType type, string response = "")
        {
            LOG.E("responseToMobile : " + type);
            LOG.E("response : " + response);
            switch (type)
            {
                case ResponseEventType.LaunchContentApp:
                    JObject jo = JObject.Parse(ConfigInfo.AmbientUserData);   
                    JObject LaunchContentAppEvent = new JObject() 
                    { 
                        { "request", "launch_content_app" },
                        { "template_app_id", ConfigInfo.templateApp_id },
                        { "version", ConfigInfo.appVersion },
                        { "request_id", jo["request_id"].ToString() },
                        { "config", response },
                    };
                    IoTNotificationControl.Instance.SendMsgToChannel(LaunchContentAppEvent.ToString());
                    break;
                case ResponseEventType.UpdatePhotoInfo:
                    JObject ji = JObject.Parse(ConfigInfo.AmbientUserData);   
                    JObject UpdatePhotoInfoEventFinished = new JObject() 
                    { 
                        { "event", "update_photo_info" }, 
                        { "stat", "ok" },
                        { "request_id", ji["request_id"].ToString() },
                    };
                    IoTNotificationControl.Instance.SendMsgToChannel(UpdatePhotoInfoEventFinished.ToString());
                    break;
                case ResponseEventType.ReadyPhotoInfo:
                    JObject jj = JObject.Parse(ConfigInfo.AmbientUserData);   
                    JObject ReadyPhotoInfoEvent = new JObject() 
                    { 
                        { "event", "update_photo_info" }, 
                        { "stat", "ready" },
                        { "request_id", jj["request_id"].ToString() },
                    };
                    IoTNotificationControl.Instance.SendMsgToChannel(ReadyPhotoInfoEvent.ToString());
                    break;
            }
        }

        /// <summary>
        /// Setting Disposed also stops a still-queued InitializeCoSS delegate from creating a
        /// resolver.
        /// </summary>
        public void Dispose()
        {
            if (cr != null)
            {
                cr.Dispose();
                cr = null;
            }
            state = ContentResolverState.Disposed;
        }

        #region Interface Implmentation
        /// <summary>
        /// Sends the mobile side the update_photo_info message with stat "ready".
        /// </summary>
        public void ReadyToCoSS()
        {
            LOG.E("Type ReadyToUse");
            responseToMobile(ResponseEventType.ReadyPhotoInfo);
        }
        /// <summary>
        /// Left empty so each subclass overrides only the events it needs.
        /// </summary>
        public virtual void OnContentProviderChanged(ContentProviderEventArgs e)
        {
        }
        public virtual void OnContentSharingFrameworkChanged()
        {
        }
        public virtual void OnRequestDone(RequestDoneEventArgs e)
        {
        }
        public virtual void OnMobileConnectionEvent(MobileConnectionType connectionType, string channelName, string data)
        {
        }
        #endregion
    }
}
