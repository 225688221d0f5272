/*
 * Handles IR devices by sending requests through Requester, then reading the resulting devices
 * from the shared Fsm item store rather than from the replies. Manual registration runs in three
 * steps, and their order matters. GetManualDeviceTypesAsync lists the types,
 * SetTypeAndGetManualBrandsAsync stores the chosen type in ManualDeviceType, and
 * SetBrandAndGetManualDevicesAsync reuses that stored type with a brand. Scanning is not supported
 * and only logs an error.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    #region IR service ===============================================================================================
    /// <summary> Service Class of IR Device manipulating </summary>
    internal class IrService : IIrService
    {
        public string ServiceName { get; } = ServiceNames.Ir;
        /// <summary>
        /// Written by SetTypeAndGetManualBrandsAsync and read by SetBrandAndGetManualDevicesAsync;
        /// it holds the enum default until a type is set.
        /// </summary>
        public IrDeviceType ManualDeviceType { get; set; }
        private readonly uint timeoutSec = 5;
        private readonly int manualIndex = -1;


        public IrService()
        {
            Logger.Info("IrService()");
        }

        public void StartScan(uint timeoutSec)
        {
            DetailLogger.Error("Not Supported");
        }

        public void StopScan()
        {
            DetailLogger.Error("Not Supported");
        }

        /// <summary> IR Device 정보를 가져오는 메서드입니다. </summary>
        /// <param name="timeoutSec"> IR Device scan에 걸리는 time 초단위 </param>
        /// <returns>IR Device 객체</returns>
        public async Task<List<IIr>> GetDevicesAsync(uint timeoutSec)
        {
            Logger.Info($"GetDevicesAsync(), timeoutSec:{timeoutSec}");
            // The reply is only logged; the returned list is read from the Fsm store with two
            // empty filter strings.
            var result = await Requester.RequestDevicesAsync(ServiceName, timeoutSec);
            Logger.Info($"get IR device task done(), result: {result}");

            return Fsm.Instance.GetItems<IIr>("", "");
        }

        /// <summary> IR Device를 추가하는 메서드 </summary>
        /// <returns> 등록된 IR Device </returns>
        public async Task<IIr> AddDeviceAsync(IrDeviceParam irDeviceParam)
        {
            Logger.Info($"AddDeviceAsync(). param: {irDeviceParam}");
            await Requester.RequestAsync(new AddIrDeviceParam(irDeviceParam));

            // The add reply is not inspected; the new device is looked up in the data manager by
            // the codeset it was registered with.
            IIr register = Fsm.Instance.DataManager.GetItem<IIr>(irDeviceParam.Codeset);
            Logger.Info($"Add Ir Device Task done. IR device info: {register}");

            return register;
        }

        public async Task<ApiResult> RemoveDeviceAsync(string codeset)
        {
            Logger.Info($"RemoveDeviceAsync(). codeset: {codeset}");

            var deviceForRemove = Fsm.Instance.GetItem<IIr>(codeset);
            // An unknown codeset fails at once, without sending a remove request.
            if(deviceForRemove == null)
            {
                return new ApiResult(false, FailedReason.NoReason);
            }

            // The store item is cast to Ir to get the Index that the remove request needs. Success
            // then depends only on the reply's Result flag, and FailedReason is NoReason either
            // way.
            var result = await Requester.RequestAsync(new RemoveIrDeviceParam(codeset, (deviceForRemove as Ir).Index));
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        public async Task<List<IrDeviceType>> GetManualDeviceTypesAsync()
        {
            Logger.Info("GetManualDeviceTypesAsync()");

            var result = await Requester.RequestAsync(new RequestParam(IrPropertyName.GetManualDeviceTypes, ServiceNames.Ir));

            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);
            // A failed reply yields an empty list, so the JSON is never parsed in that case.
            if(!isSuccess) { return new List<IrDeviceType>(); }

            string jsonStr = string.Empty;
            result.ReadProperty(IrPropertyKey.ManualDeviceTypes, ref jsonStr);

            Logger.Info($"result:{isSuccess}, {jsonStr}");
            return ParseManualDeviceTypesJson(jsonStr);
        }

        public async Task<List<string>> SetTypeAndGetManualBrandsAsync(IrDeviceType type)
        {
            Logger.Info("SetTypeAndGetManualBrandsAsync()");
            // The type is stored before the request is sent, so it stays set for the brand step
            // even if this request fails.
            ManualDeviceType = type;

            PropertyList result = await Requester.RequestAsync(new GetManualBrandsParam(IrUtil.ConvertTypeToString(type)));

            bool isSuccess = false;
            // As with the device-type query, an unsuccessful reply yields an empty list, so the
            // JSON is never parsed in that case.
            result.ReadProperty(PropertyKey.Result, ref isSuccess);
            if(!isSuccess) { return new List<string>(); }
            
            string jsonStr = string.Empty;
            result.ReadProperty(IrPropertyKey.ManualBrands, ref jsonStr);

            Logger.Info($"result:{isSuccess}, {jsonStr}");
            return ParseManualBrandsJson(jsonStr);
        }

        /// <param name="brand"> IR Device의 Brand 입니다 </param>
        /// <returns> IR Device 정보를 담고있는 IIr 객체 목록 </returns>
        public async Task<List<IIr>> SetBrandAndGetManualDevicesAsync(string brand)
        {
            Logger.Info("SetBrandAndGetManualDevicesAsync");

            await Requester.RequestAsync(new GetManualDevicesParam(IrUtil.ConvertTypeToString(ManualDeviceType), brand));
            // Builds a dynamic filter on IR data where DetectionType is Manual, so only manually
            // detected devices from the store are returned.
            dynamic detectionType = new DynamicData(DataType.Ir, DynamicDataKey.DetectionType);
            detectionType.DetectionType = IrDetectionType.Manual;
            return Fsm.Instance.GetItems<IIr>(detectionType);
        }

        /// <summary>
        /// Expects an object with an "index" array whose elements carry a "codeset" string. For
        /// example, {"index":[{"codeset":"x"}]} gives one converted type. Malformed JSON, or a
        /// missing "index", throws here and reaches the caller.
        /// </summary>
        private List<IrDeviceType> ParseManualDeviceTypesJson(string jsonStr)
        {
            List<IrDeviceType> deviceTypes = new List<IrDeviceType>();
            JObject jsonObj = JObject.Parse(jsonStr);
            foreach(var item in jsonObj["index"])
            {
                deviceTypes.Add(IrUtil.ConvertStringToType(item["codeset"].ToString()));
            }
            return deviceTypes;
        }

        /// <summary>
        /// Same JSON shape as the device-type parser, but the codeset strings are returned
        /// unconverted as brand names.
        /// </summary>
        private List<string> ParseManualBrandsJson(string jsonStr)
        {
            List<string> brands = new List<string>();
            JObject jsonObj = JObject.Parse(jsonStr);
            foreach(var item in jsonObj["index"])
            {
                brands.Add(item["codeset"].ToString());
            }
            return brands;
        }
    }
    #endregion
}
