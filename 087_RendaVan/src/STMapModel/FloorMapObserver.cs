/*
 * Receives FloorMap results for one kind of mobile request and forwards each map to the matching
 * response method on the MapCommunication singleton. The request type is fixed at construction, so
 * each instance serves a single request kind. Completion and errors are only logged.
 */
using System;
using System.Linq;

using ZenlaLix.MapData;
using ZenlaLix.Common;
using RendaVan.STMapModel.Communication;
using static RendaVan.STMapModel.Communication.CommonDefine;

using CommDefine = RendaVan.STMapModel.Communication.CommonDefine;

namespace RendaVan.STMapModel
{
    public class FloorMapObserver : IObserver<FloorMap>
    {
        private CommonDefine.MobileRequestType requestType;

        public FloorMapObserver(CommonDefine.MobileRequestType type)
        {
            requestType = type;
        }

        void IObserver<FloorMap>.OnCompleted()
        {
            Logger.Info("[MAP MODEL] On Complete");
        }

        void IObserver<FloorMap>.OnError(Exception error)
        {
            // Only a fixed message is logged: the exception's details are dropped and
            // MapCommunication is not told of the failure.
            Logger.Info("[MAP MODEL] Exception");
        }

        void IObserver<FloorMap>.OnNext(FloorMap value)
        {
            // A map with no locations or no devices is logged with placeholders and still
            // reaches the switch.
            Logger.Info($"[MAP MODEL]{(value.Locations.Any() ? (object)value.Locations.First().Value.LocationInfo.LocationId : "none")}, {(value.Devices.Any() ? (object)value.Devices.First().Value.Count : "none")}");
            // Ready, load and save maps go to their own handlers; any other request type drops the
            // map after the log line above.
            switch (requestType)
            {
                case CommDefine.MobileRequestType.FM_REQ_READY:
                {
                    MapCommunication.GetInstance().NotifyMapResponse(value);
                    break;
                }
                case CommDefine.MobileRequestType.FM_REQ_LOAD:
                {
                    MapCommunication.GetInstance().LoadMapResponse(value);
                    break;
                }
                case CommDefine.MobileRequestType.FM_REQ_SAVE:
                {
                    MapCommunication.GetInstance().SaveMapResponse(value);
                    break;
                }
                default:
                    break;
            }
        }
    }
}
