/*
 * Represents one TV input source built from an Endpoint. The constructor copies the endpoint's id
 * and name and reads its extra data, casting two integer values to the SourceType and SoundOutput
 * enums. SwitchAsync sends a SwitchSourceParam carrying the Id through Requester and wraps the
 * returned Result flag in an ApiResult, always with FailedReason.NoReason. Equals compares only
 * Id, Name and SourceType.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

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
            // A plain C# enum cast: an integer with no matching SourceType member is stored as-is,
            // without an error.
            SourceType = (SourceType)endpoint.GetExtraDataInt(SourcePropertyKey.Event);
            SoundOutput = (SoundOutput)endpoint.GetExtraDataInt(SourcePropertyKey.ConnState);
            PowerState = endpoint.GetExtraDataInt(SourcePropertyKey.PowerState);
            Uid = endpoint.GetExtraData(SourcePropertyKey.Uid);
            IconPath = endpoint.GetExtraData(SourcePropertyKey.IconPath);
        }

        public async Task<ApiResult> SwitchAsync()
        {
            Logger.Info($"SwitchAsync() for {Id}");
            SwitchSourceParam param = new SwitchSourceParam
            {
                Uid = Id
            };

            var result = await Requester.RequestAsync(param);
            bool isSuccess = false;
            // isSuccess stays false unless ReadProperty sets it. Failures carry no specific reason
            // in the ApiResult.
            result.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"SwitchAsync Task done, result: {isSuccess}");
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        public override string ToString() => $"{{ServiceType:{ServiceType}, Id:{Id}, Name:{Name}, SourceType:{SourceType}, SoundOutput:{SoundOutput}, PowerState:{PowerState}, Uid:{Uid}, IconPath:{IconPath}}}";

        public override bool Equals(object obj)
        {
            var input = obj as Source;
            // Power state, sound output, Uid and icon path are ignored, so two sources that differ
            // only in those are equal.
            return (Id == input?.Id) && (Name == input?.Name) && (SourceType == input?.SourceType);
        }
    }
}
