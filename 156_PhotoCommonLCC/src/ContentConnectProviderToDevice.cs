/*
 * Provider that creates its resolver at construction and reacts to content events from it. A ready
 * event forwards the d2d_info parameter to the mobile side as the launch config. Added-content
 * events pass each file path to ConfigInfo.callback. On a totalCount entry, it reports completion
 * to the mobile side and then calls the callback with REMOVED.
 */
using System;
using System.IO;
using Tizen.TV.Service.ContentSharing;
using Tizen.TV.Service.ContentSharing.Resolver;

namespace PhotoCommonLCC
{
    // TV --> Device
    public class ContentConnectProviderToDevice : ContentConnectProvider
    {
        public ContentConnectProviderToDevice(AppConfigInfo appInfo)
        {
            LOG.E("ContentConnectProviderToDevice");

            // Must come before InitializeCoSS, which reads ConfigInfo.
            ConfigInfo = appInfo;
            InitializeCoSS();
        }

        public override void OnContentProviderChanged(ContentProviderEventArgs e)
        {
            try
            {
                var eventType = e.EventType;
                switch (eventType)
                {
                    case ContentProviderEventType.READY_TO_USE:
                        LOG.E("Type ReadyToUse");
                        string value;
                        // If d2d_info is absent, no launch message is sent.
                        if (e.Params.TryGetValue("d2d_info", out value))
                        {
                            responseToMobile(ResponseEventType.LaunchContentApp, value);
                        }
                        break;
                    case ContentProviderEventType.CONNECTED:
                        LOG.E("Type Connected");
                        break;
                    case ContentProviderEventType.ADDED:
                        LOG.E("Type Added");
                        // Entries are handled in the dictionary's enumeration order, so the
                        // position of totalCount relative to filePath decides the order of the
                        // callbacks.
                        foreach (var entry in e.Params)
                        {
                            LOG.E("Key:" + entry.Key + ", Value:" + entry.Value);
                            if (string.Compare(entry.Key, "filePath") == 0)
                            {
                                // Example: filePath "/opt/usr/a.jpg" gives fileName "a.jpg"; the
                                // callback receives both values plus the ADDED event type.
                                string fileName = Path.GetFileName(entry.Value);
                                string fullPath = entry.Value;
                                ConfigInfo.callback(fileName, fullPath, e.EventType);
                            }
                            if (string.Compare(entry.Key, "totalCount") == 0)
                            {
                                responseToMobile(ResponseEventType.UpdatePhotoInfo);
                                // Follows the "ok" message with a callback call carrying a null
                                // name, a null path and REMOVED.
                                ConfigInfo.callback(null, null, ContentProviderEventType.REMOVED);
                            }
                        }
                    break;
                    case ContentProviderEventType.ERROR:
                        LOG.E("Type Error");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so they never propagate back out of the
                // resolver's callback.
                LOG.E(string.Format("Exception: {0}", ex));
            }
        }
    }
}
