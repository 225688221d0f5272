/*
 * Three interchangeable strategies that switch the TV input source and share one ChangeSource
 * signature. The wizard strategy checks that the source service is ready, launches the setup
 * wizard in hotplug mode, then hands off to the TV service strategy. The TV service strategy calls
 * SetSource on a source control inside a timed call. The app-control strategy handles USB devices
 * only, opening a media app with device parameters. Each catches and logs its own failures.
 */
using System;
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.Source;
using Tizen.Applications;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    using static ResourceSource;

    /// <summary>
    /// Runs the wizard first and then the actual source switch, so the source changes even when
    /// launching the wizard throws.
    /// </summary>
    class SourceChangeViaWizard : SourceChangeStrategy
    {
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle)
        {
            FSLogger.InfoC("ChangeSource - SourceChangeViaWizard");

            // This check sits outside the try blocks, so a null resourceInfo reaches the caller as
            // an exception instead of being logged.
            if (null == resourceInfo)
            {
                throw new Exception("resourceInfo is null!!!");
            }

            try
            {
                // Returning here leaves the whole method, so the TV service switch below is
                // skipped too, not just the wizard launch.
                if(SourceManager.GetInstance().IsSourceServiceReady() == false)
                {
                    FSLogger.ErrorC("source service is not ready or %s1 is invalid mount path", sourceInfo.UsbDevicePath);
                    Globals.ShowUpdatingTryAgainMessageBySysPopup();
                    return;
                }

                Dictionary<string, string> paramDic = new Dictionary<string, string>
                {
                    { "type", "HOTPLUG_SETUP" }
                };
                CompSourceCommon.LaunchApp("org.tizen.wizard", paramDic);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // A separate try makes the source switch run even when the wizard launch above threw
            // and was only logged.
            try
            {
                SourceChangeStrategy sct = new SourceChangeViaTVService();

                sct.ChangeSource(sourceInfo, resourceInfo, prefixtitle);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /// <summary>
    /// Changes the source directly through the broadcast TV service, with no app launched.
    /// </summary>
    class SourceChangeViaTVService : SourceChangeStrategy
    {
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle)
        {
            FSLogger.InfoC("ChangeSource - SourceChangeViaTVService");

            if (null == resourceInfo)
            {
                throw new Exception("resourceInfo is null!!!");
            }

            try
            {
                // The source control is created and disposed inside the delegate, so disposal
                // happens within the timed call; 5000 is passed as its time limit.
                bool ret = FSTimeoutCall.Run<object>(delegate
                {
                    using (var source = TVServiceAPI.Instance().CreateSourceControl(Profile.TV_MEDIA, 0))
                    {
                        var result = source.SetSource(sourceInfo.SourceType, "NoAppId");

                        // A failing SetSource is only logged and is not reported back to the
                        // caller.
                        if (result != ErrorCode.SUCCESS)
                        {
                            FSLogger.ErrorC("Cannot get SetSource!!! result : %d1", (int)result);
                        }
                    }
                }, null, 5000);
                // A false result from the timed call is treated as a timeout and only logged.
                if (!ret)
                {
                    FSLogger.ErrorC("Timeout - TVServiceAPI.CreateSourceControl, ISourceControl.SetSource");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /// <summary>
    /// Switches to a USB device by opening a media app through an app launch; resourceInfo is not
    /// checked here.
    /// </summary>
    class SourceChangeViaAppControl : SourceChangeStrategy
    {
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle)
        {
            FSLogger.InfoC("ChangeSource - SourceChangeViaAppControl");

            try
            {
                // Starts as this package's own id but is replaced in the USB case, the only path
                // that reaches the launch.
                var mdAppId = DB.PACKAGE_NAME;
                Dictionary<string, string> paramDic = new Dictionary<string, string>();

                switch (sourceInfo.SourceType)
                {
                    // The device must be mounted at a valid path and the source service ready;
                    // otherwise the user sees a try-again popup and nothing is launched.
                    case SourceType.USBDEVICE:
                        if (SourceManager.GetInstance().IsSourceServiceReady() == false ||
                            USBInfo.IsValidMountPath(sourceInfo.UsbDevicePath) == false)
                        {
                            FSLogger.ErrorC("source service is not ready or %s1 is invalid mount path", sourceInfo.UsbDevicePath);
                            Globals.ShowUpdatingTryAgainMessageBySysPopup();
                            return;
                        }

                        mdAppId = "com.quavilor.tv.mycontents";

                        // With no device name, a localized title is looked up from the source type
                        // string, so device_name is never empty-named by the device itself.
                        if (string.IsNullOrEmpty(sourceInfo.UsbDeviceName))
                        {
                            paramDic.Add("device_name", ResourceHelper.Text(SourceRawTitle(new SourceCommonData { source = sourceInfo.SourceType.ToString(), title = sourceInfo.UsbDeviceName })));
                        }
                        else
                        {
                            paramDic.Add("device_name", sourceInfo.UsbDeviceName);
                        }

                        // Falls back to the unique key when no mount path is set.
                        paramDic.Add("device_path", sourceInfo.UsbDevicePath ?? sourceInfo.UniqueKey);
                        paramDic.Add("device_type", SourceType.USBDEVICE.ToString());
                        paramDic.Add("called_app", DB.PACKAGE_NAME);
                        paramDic.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                        paramDic.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                        paramDic.Add("__K_EX_ENABLE_HOME_RETURN", "true");
                        break;

                    // Any source type other than USB device is logged and ignored, with no app
                    // launched.
                    default:
                        FSLogger.InfoC("Invalid Source Type");
                        return;
                }

                // Application Identifier of Multi-Media Player - mdAppId
                CompSourceCommon.LaunchApp(mdAppId, paramDic);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
