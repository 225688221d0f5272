/*
 * Exposes IR device operations by sending requests through Requester and reading devices back from
 * the Fsm item store rather than from the responses. Scanning is not supported and only logs an
 * error. Manual setup is a three-step flow: list the types, then store the chosen type in
 * ManualDeviceType while listing its brands, then send that stored type with a brand and return
 * the store's manually detected items. Calling the last step first sends whatever ManualDeviceType
 * already holds.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class IrService : IIrService, IService
    {

        public string ServiceName => ServiceNames.Ir;

        public IrDeviceType ManualDeviceType { get; set; }

        private readonly uint timeoutSec = 5;
        private readonly int manualIndex = -1;


        public IrService()
        {
            Logger.Info("IrService()");
        }

        #region Implements methods for IIrService
        public void StartScan(uint timeoutSec)
        {
            DetailLogger.Error("Not Supported");
        }


        public void StopScan()
        {
            DetailLogger.Error("Not Supported");
        }


        public async Task<List<IIr>> GetDevicesAsync(uint timeoutSec)
        {
            Logger.Info($"GetDevicesAsync(), timeoutSec:{timeoutSec}");
            // The response is only logged, and the list comes from Fsm, so it reflects what the
            // store holds once the request has completed.
            var result = await Requester.RequestDevicesAsync(ServiceName, timeoutSec);
            Logger.Info($"get IR device task done(), result: {result}");

            return Fsm.Instance.GetItems<IIr>("", "");
        }


        public async Task<IIr> AddDeviceAsync(IrDeviceParam irDeviceParam)
        {
            Logger.Info($"AddDeviceAsync(). param: {irDeviceParam}");
            AddIrDeviceParam param = new AddIrDeviceParam(irDeviceParam);
            // The response is discarded, and because the request is awaited first, the codeset
            // lookup runs only after the request completes.
            await Requester.RequestAsync(param);

            var addedDevice = Fsm.Instance.DataManager.GetItem<IIr>(irDeviceParam.Codeset);
            Logger.Info($"Add Ir Device Task done. IR device info: {addedDevice}");

            return addedDevice;
        }


        public async Task<ApiResult> RemoveDeviceAsync(string codeset)
        {
            Logger.Info("RemoveDeviceAsync(). codeset: " + codeset);
            // The stored device supplies the Index sent with the remove request, and an unknown
            // codeset returns failure without sending anything.
            var irDevice = Fsm.Instance.GetItem<IIr>(codeset);

            if (irDevice == null)
            {
                return new ApiResult(false, FailedReason.NoReason);
            }

            RemoveIrDeviceParam param = new RemoveIrDeviceParam(codeset, (irDevice as Ir).Index);
            PropertyList result = await Requester.RequestAsync(param);

            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);

            // Success and failure both carry FailedReason.NoReason, so callers learn only the
            // flag.
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }


        public async Task<List<IrDeviceType>> GetManualDeviceTypesAsync()
        {
            Logger.Info("GetManualDeviceTypesAsync()");
            var param = new RequestParam(IrPropertyName.GetManualDeviceTypes, ServiceNames.Ir);
            PropertyList result = await Requester.RequestAsync(param);
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);
            // On failure the JSON is never read or parsed, so callers get an empty list rather
            // than an exception.
            if (!isSuccess)
            {
                return new List<IrDeviceType>();
            }

            string jsonStr = string.Empty;
            result.ReadProperty(IrPropertyKey.ManualDeviceTypes, ref jsonStr);
            Logger.Info($"result:{isSuccess}, {jsonStr}");

            return ParseManualDeviceTypesJson(jsonStr);
        }


        public async Task<List<string>> SetTypeAndGetManualBrandsAsync(IrDeviceType type)
        {
            Logger.Info("SetTypeAndGetManualBrandsAsync()");
            // The type is stored before the request, so it stays set even if the brand query
            // fails, and the next step reads it.
            ManualDeviceType = type;
            var param = new GetManualBrandsParam(IrUtil.ConvertTypeToString(type));
            PropertyList result = await Requester.RequestAsync(param);
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);
            // As with the types query, a failed call returns an empty list without parsing.
            if (!isSuccess)
            {
                return new List<string>();
            }

            string jsonStr = string.Empty;
            result.ReadProperty(IrPropertyKey.ManualBrands, ref jsonStr);
            Logger.Info($"result:{isSuccess}, {jsonStr}");
            return ParseManualBrandsJson(jsonStr);
        }


        public async Task<List<IIr>> SetBrandAndGetManualDevicesAsync(string brand)
        {
            Logger.Info("SetBrandAndGetManualDevicesAsync");
            GetManualDevicesParam param = new GetManualDevicesParam(IrUtil.ConvertTypeToString(ManualDeviceType), brand);
            await Requester.RequestAsync(param);

            // The store query filters only on a DetectionType of Manual, so the brand affects the
            // result only through the preceding request.
            dynamic query = new DynamicData(DataType.Ir, DynamicDataKey.DetectionType);
            query.DetectionType = IrDetectionType.Manual;

            return Fsm.Instance.GetItems<IIr>(query);
        }
        #endregion

        /// <summary>
        /// Expects an object whose "index" array holds objects with a "codeset" string, and
        /// converts each one through IrUtil in array order. An empty array gives an empty list, and
        /// a missing "index" makes the foreach throw.
        /// </summary>
        private List<IrDeviceType> ParseManualDeviceTypesJson(string jsonStr)
        {
            List<IrDeviceType> returnTypes = new List<IrDeviceType>();

            JObject data = JObject.Parse(jsonStr);
            JToken index = data["index"];
            foreach (JToken ind in index)
            {
                returnTypes.Add(IrUtil.ConvertStringToType(ind["codeset"].ToString()));
            }

            return returnTypes;
        }


        /// <summary>
        /// Takes the same shape as the types JSON but keeps the codesets as strings, for example
        /// {"index":[{"codeset":"A"},{"codeset":"B"}]} yields ["A", "B"].
        /// </summary>
        private List<string> ParseManualBrandsJson(string jsonStr)
        {
            List<string> returnBrands = new List<string>();

            JObject data = JObject.Parse(jsonStr);
            JToken index = data["index"];
            foreach (JToken ind in index)
            {
                returnBrands.Add(ind["codeset"].ToString());
            }

            return returnBrands;
        }
    }
}
