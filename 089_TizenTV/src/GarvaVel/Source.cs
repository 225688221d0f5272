/*
 * Models one input source read from an Endpoint and lets the caller switch the device to it. The
 * constructor copies the endpoint's id, name and extra-data fields into plain properties once, so
 * later changes to the endpoint are not seen. SwitchAsync sends a SwitchSourceParam through
 * Requester and turns the reply's boolean result into an ApiResult.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Source : Device, ISource
    {
        public ServiceTypes ServiceType => ServiceTypes.SourceList;
        public string Id { get; set; }
        public string Name { get; set; }
        public SourceType SourceType { get; set; }
        public SoundOutput SoundOutput { get; set; }
        public int PowerState { get; set; }
        public string Uid { get; set; }
        public string IconPath { get; set; }

        public Source(Endpoint endpoint)
        {
            RetrieveEndpoint(endpoint);
        }

        private void RetrieveEndpoint(Endpoint endpoint)
        {
            Id = endpoint.GetDeviceId();
            Name = endpoint.GetDeviceName();
            // The int values are cast straight to the enums; C# allows any int here, so a value
            // with no named member keeps its raw number.
            SourceType = (SourceType)endpoint.GetExtraDataInt(SourcePropertyKey.Event);
            SoundOutput = (SoundOutput)endpoint.GetExtraDataInt(SourcePropertyKey.ConnState);
            PowerState = endpoint.GetExtraDataInt(SourcePropertyKey.PowerState);
            Uid = endpoint.GetExtraData(SourcePropertyKey.Uid);
            IconPath = endpoint.GetExtraData(SourcePropertyKey.IconPath);
        }

        public async Task<ApiResult> SwitchAsync()
        {
            Logger.Info("SwitchAsync() for " + Id);
            // Id is what is sent as the switch request's Uid.
            SwitchSourceParam param = new SwitchSourceParam {
                Uid = Id
            };
            PropertyList res = await Requester.RequestAsync(param);
            bool result = false;
            res.ReadProperty(PropertyKey.Result, ref result);
            Logger.Info($"SwitchAsync Task done, result: {result}");
            // The reason is NoReason whether result is true or false, so callers can learn of a
            // failure only from the boolean.
            return new ApiResult(result, FailedReason.NoReason);
        }

        public override string ToString()
        {
            return $"{{ServiceType:{ServiceType}, Id:{Id}, Name:{Name}, SourceType:{SourceType}, SoundOutput:{SoundOutput}" +
                $", PowerState:{PowerState}, Uid:{Uid}, IconPath:{IconPath}}}";
        }

        /// <summary>
        /// Only Id, Name and SourceType are compared, so two sources that differ just in power
        /// state, sound output, uid or icon count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            Source source = obj as Source;
            if (Id == source?.Id)
            {
                if (Name == source?.Name)
                {
                    if (SourceType == source?.SourceType)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
};
