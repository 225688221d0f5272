/*
 * Looks up the broadcaster assigned to a TV mode through a remote interface on a shared service
 * connection. The constructor calls WaitForCreateInterface for the interface name before the
 * object is usable. GetBroadcaster packs pointers to local out-slots and the mode into a marshal
 * helper, then runs the call by name and function code.
 */
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Support.DataAccess;
using Tizen.TV.Broadcast.TVService.API.Bridges;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceOperatorSpecControl : TVSDisposable, IServiceOperatorSpecControl
    {
        private TVServiceAPIConnection tvsConnection = null;
        private string interfaceName = "com.quavilor.ISOSpecControl";

        /// <summary>
        /// Values follow declaration order and are sent as the call code, so GetBroadcaster goes
        /// out as 5; reordering members changes what is sent.
        /// </summary>
        internal enum FunctionCode
        {
          ChangeDigitalServiceOperatorSpec,
          ChangeDigitalServiceOperatorSpec2,
          ChangeDigitalServiceOperatorSpec3,
          ChangeAnalogServiceOperatorSpec,
          ChangeAnalogServiceOperatorSpec_2,
          GetBroadcaster,
          GetDefaultBroadcaster,
          CheckBroadcasterSupported,
          SetDefalutUserSettings
        }

        internal ServiceOperatorSpecControl(TVServiceAPIConnection pTVSConnection)
        {
          tvsConnection = pTVSConnection;
          tvsConnection.WaitForCreateInterface(interfaceName);

          Logger.Debug("ServiceOperatorSpecControl -> interface ready");
        }

        public unsafe int GetBroadcaster(TvMode tvMode, ref BroadCaster broadcaster)
        {
          int ret = -1;
          MarshalHelperProxy helper = new MarshalHelperProxy();
          // The helper gets pointers to these stack locals and writes results straight into them;
          // they are valid only during this method.
          helper.PushOut(new ValueWrapper(&ret, ret.GetType()));
          helper.PushIn(tvMode);
          BroadCaster tmpBroadcaster = BroadCaster.Unknown;
          helper.PushOut(new ValueWrapper(&tmpBroadcaster, tmpBroadcaster.GetType()));

          // On failure, -1 is returned and the caller's broadcaster is left unchanged.
          if (helper.Run(tvsConnection, interfaceName, "GetBroadcaster", (int)FunctionCode.GetBroadcaster, false) == false)
          {
            Logger.Error("Fail: Run(tvMode=(" + tvMode.antennaMode + "," + tvMode.serviceMode +
                        ")) rtn=" + ret);
            return -1;
          }
          broadcaster = tmpBroadcaster;

          Logger.Info("Run(tvMode=(" + tvMode.antennaMode + "," + tvMode.serviceMode +
                    ")) returned: broadcaster=" + broadcaster + ", rtn=" + ret);
          return ret;
        }
    }
}
