/*
 * Each Create call returns a new IoTPlayer typed as IIoTPlayer, so callers depend only on the
 * interface.
 */
using ElmSharp;
using Tizen.System;
using Tizen.TV.Application.Utility;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.Applications;

using static Interop.IoTPlayer;

namespace Tizen.TV.Service.IoTPlayer
{
    public class IoTPlayerFactory
    {
         public static IIoTPlayer Create()
        {
            return new IoTPlayer();
        }
    }
}
