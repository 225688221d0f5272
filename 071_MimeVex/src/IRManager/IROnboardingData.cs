/*
 * Keeps the list of device id and IR code set pairs for onboarded IR devices. The list is loaded
 * from vconf as JSON when the object is constructed, and the whole list is written back through
 * VconfTool after each add or effective removal. Lookups search the in-memory list by code set or
 * by device id and return the first match.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RendaVan.Common;
using ZenlaLix.Common;
using Tizen.TV.System;

namespace MimeVex.IRManager
{
    internal class DeviceIDCodesetPair
    {
        /// <summary>
        /// With no parameterless constructor available, Json.NET binds the CodeSet and DeviceId
        /// JSON values to these parameters by name when deserializing.
        /// </summary>
        public DeviceIDCodesetPair(string codeSet, string deviceId)
        {
            CodeSet = codeSet;
            DeviceId = deviceId;
        }

        public string CodeSet { get; set; }
        public string DeviceId { get; set; }

        public override string ToString()
        {
            return $"{{CodeSet:{CodeSet}, DeviceId:{DeviceId}}}";
        }
    }

    public class IROnboardingData : IDisposable
    {
        private bool disposedValue;

        public bool IsDisposed { get => disposedValue; }

        private List<DeviceIDCodesetPair> diviceIdCodesetList = new List<DeviceIDCodesetPair>();
        private readonly DisposeBag disposeBag = new DisposeBag();

        public IROnboardingData()
        {
            GetOnBoardingData();
        }

        /// <summary>
        /// When called again, this appends the parsed pairs to those already held rather than
        /// replacing them. An empty or missing value leaves the list unchanged.
        /// </summary>
        public void GetOnBoardingData()
        {
            string onBoardingData = Vconf.GetString("db/digitalbutler/ir_onboarding_info");
            Logger.Debug($"onBoardingData: {onBoardingData} codesetDIMap size: {diviceIdCodesetList.Count}");
            if (!onBoardingData.IsNullOrEmpty())
            {
                ParseBoardingData(onBoardingData);
                Logger.Info($"codesetDIMap size: {diviceIdCodesetList.Count}");
            }
        }

        private void ParseBoardingData(string onBoardingData)
        {
            Logger.Start();
            // Malformed JSON makes Json.NET throw here, and the exception propagates out of the
            // constructor. A JSON null or an empty array adds nothing.
            List<DeviceIDCodesetPair> irDataPairList = JsonConvert.DeserializeObject<List<DeviceIDCodesetPair>>(onBoardingData);

            if (!irDataPairList.IsNullOrEmpty())
            {
                irDataPairList.ForEach(irDataPair =>
                {
                    diviceIdCodesetList.Add(new DeviceIDCodesetPair(irDataPair.CodeSet, irDataPair.DeviceId));
                });
            }
        }

        /// <summary>
        /// Appends without checking for an existing pair, then rewrites the stored JSON.
        /// </summary>
        public void SetOnBoardingData(string codeSet, string deviceId)
        {
            diviceIdCodesetList.Add(new DeviceIDCodesetPair(codeSet, deviceId));
            WriteOnBoardingVconf();
        }

        private void WriteOnBoardingVconf()
        {
            string onboardingData = BuildBoardingJson();
            // Serializing a list never yields an empty string, so after the last pair is removed
            // the text [] is still written.
            if (!string.IsNullOrEmpty(onboardingData))
            {
                if (VconfTool.SetIROnboardingInfo(onboardingData) != VconfErrorType.None)
                    Logger.Error("Failed to set onboarding data string. onboardingData : " + onboardingData);
            }
        }

        private string BuildBoardingJson()
        {
            string boardingInfo = JsonConvert.SerializeObject(diviceIdCodesetList);
            return boardingInfo;
        }

        public bool IsIRDeviceOnboarded(string codeSet)
        {
            int index = diviceIdCodesetList.FindIndex(item => item.CodeSet == codeSet);
            return index != -1;
        }

        public bool TryGetDeviceIDCodeSet(string deviceId, out string codeSet)
        {
            DeviceIDCodesetPair irData = diviceIdCodesetList.Find(item => item.DeviceId == deviceId);
            // An absent pair and a pair with an empty code set both return false, with codeSet set
            // to an empty string.
            codeSet = irData?.CodeSet ?? string.Empty;

            return !codeSet.IsNullOrEmpty();
        }

        public bool TryGetCodeSetDeviceId(string codeSet, out string deviceId)
        {
            DeviceIDCodesetPair irData = diviceIdCodesetList.Find(item => item.CodeSet == codeSet);
            deviceId = irData?.DeviceId ?? string.Empty;

            return !deviceId.IsNullOrEmpty();
        }

        public void RemoveOnBoardingData(string di)
        {
            // Every pair with this id is removed, and vconf is rewritten only when at least one
            // was.
            if (diviceIdCodesetList.RemoveAll(item => item.DeviceId == di) > 0)
            {
                WriteOnBoardingVconf();
            }
        }

        public bool IsDeviceOnboarded()
        {
            return !diviceIdCodesetList.IsNullOrEmpty();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
