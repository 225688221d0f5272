/*
 * Builds and holds the list of input sources shown as shortcuts, marks which one is active, and
 * switches sources through the TV source-list service. Reset runs InitSourceList, which first
 * works out the current source from the tuner and from a system setting. It then wraps each
 * reported item in SourceData with its device type, icon and active flag. The setting callback
 * registered in the constructor only raises currentSourceChanged; the list is rebuilt only when
 * Reset is called again. The instance is a lazily created singleton guarded by a lock.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.System.Information;
// The TV service's namespaces as this file names them (Types.Source, API.Interface).
using Types = Tizen.TV.Broadcast.TVService.Types;
using API = Tizen.TV.Broadcast.TVService.API;

namespace Shortcut.Service
{
    class SourceService
    {
        private static SourceService instance;
        private static object sync = new object();

        private const int UsbCameraSourceId = 67;

        public delegate void CurrentSourceChanged();
        /// <summary>
        /// Raised from the system-settings callback whenever the current-source setting changes;
        /// subscribers decide whether to call Reset.
        /// </summary>
        public CurrentSourceChanged currentSourceChanged { get; set; }

        /// <summary>
        /// Category and key decoded from the current-source setting by InitCurrentSource and read
        /// by CheckCurrentSource. The key is set only for USB, DLNA and WIDI.
        /// </summary>
        private string CurrentSourceType;
        private string CurrentSourceKey;

        private List<SourceData> sourceList = new List<SourceData>();
        /// <summary>
        /// Tuner-side current source with DtvSub folded into DtvMain, compared only in the DEFAULT
        /// category.
        /// </summary>
        Types.Source CurrentSource = Types.Source.InvalidSource;

        private SourceService()
        {
            // The registration lasts for the singleton's lifetime; the finalizer removes it.
            SystemSettings.SetChangedCb(SystemSettingsKey.MemoryEdenSourceCurrentSource, new system_settings_changed_cb(OnCurrentSourceChanged), IntPtr.Zero);
        }

        ~SourceService()
        {
            SystemSettings.UnsetChangedCb(SystemSettingsKey.MemoryEdenSourceCurrentSource);
        }

        public static SourceService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (sync)
                    {
                        if (instance == null)
                            instance = new SourceService();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Asks the main tuner's source control for the current source and writes it into the
        /// caller's variable. A result other than 1, or an exception, is only logged, so callers
        /// pass InvalidSource in first.
        /// </summary>
        public void GetCurrentSource(ref Types.Source currentSource)
        {
            API.Interface.ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Types.Profile.MainTuner, 0);
            try
            {
                int ret = sourceControl.GetCurrentSourceInfo(ref currentSource);
                if (ret != 1)
                {
                    Logger.Error("Failed to get current source info");
                }
                sourceControl.Dispose();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        public bool IsTVSource()
        {
            Types.Source source = Types.Source.InvalidSource;
            GetCurrentSource(ref source);
            // Both tuner paths count as TV, and an InvalidSource result returns false.
            if (source == Types.Source.DtvMain || source == Types.Source.DtvSub)
                return true;
            else
                return false;
        }

        private void InitSourceList()
        {
            // The same list object is cleared and refilled, so a reference obtained from
            // GetSourceList sees the new contents. If fetching fails, the list stays empty.
            sourceList.Clear();
            List<Tizen.TV.Service.SourceList.SourceItem> sourceItemList;
            try
            {
                Tizen.TV.Service.SourceList.SourceList.GetSourceList(out sourceItemList);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                return;
            }
            // This must run before the loop, because CheckCurrentSource reads the current-source
            // fields it sets.
            InitCurrentSource();

            for (int i = 0; i < sourceItemList.Count; i++)
            {
                SourceData data = new SourceData(sourceItemList[i]);
                if (data.GetSourceId() == UsbCameraSourceId)
                {
                    // The USB camera source is not shown in the list.
                    Logger.Debug("Removing USB cam from source list");
                    continue;
                }
                try
                {
                    // An item whose device type cannot be read is left out of the list entirely.
                    Tizen.TV.Service.SourceList.SourceList.GetSourceDeviceType(sourceItemList[i].sourceType, out int deviceType, sourceItemList[i].mbrActivityIndex);
                    data.Device = deviceType;
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                    continue;
                }

                // Set source icon
                if (string.IsNullOrEmpty(sourceItemList[i].detectedName))
                {
                    data.BrandLogo = false;
                    data.SetIconPath();
                }
                else
                {
                    string logoPath = SourceBrandLogo.Instance.GetBrandLogo(sourceItemList[i].detectedName, false);
                    if (string.IsNullOrEmpty(logoPath))
                    {
                        data.BrandLogo = false;
                        data.SetIconPath();
                    }
                    else
                    {
                        data.BrandLogo = true;
                        data.IconPath = logoPath;
                    }
                }
                data.Active = CheckCurrentSource(data);
                sourceList.Add(data);

                Logger.Debug("Edit Name: " + data.GetName());
                Logger.Debug("source: " + data.GetSourceType().ToString());
                Logger.Debug("device: " + data.GetDeviceType().ToString());
                Logger.Debug("icon: " + data.GetIconPath());
                Logger.Debug("Detected Name: " + sourceItemList[i].detectedName);
                Logger.Debug("index: " + sourceItemList[i].mbrActivityIndex.ToString());
                Logger.Debug("power: " + sourceItemList[i].powerState.ToString());
                Logger.Debug("key: " + data.GetKey());
            }
        }

        public List<SourceData> GetSourceList()
        {
            return sourceList;
        }

        public void Reset()
        {
            InitSourceList();
        }

        /// <summary>
        /// Items carrying a unique key are switched by id and key; otherwise the id alone is used.
        /// Failures are only logged.
        /// </summary>
        public void ChangeSource(SourceData data)
        {
            try
            {
                string key = data.GetKey();
                int id = data.GetSourceId();
                if (string.IsNullOrEmpty(key))
                    Tizen.TV.Service.SourceList.SourceList.ChangeSource(id);
                else
                    Tizen.TV.Service.SourceList.SourceList.ChangeSourceWithUniqueKey(id, key);
                Logger.Debug("ChangeSource: " + id.ToString() + ", " + key);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        public void ChangeLiveTVSource()
        {
            try
            {
                // Raw id 0 is the one GetSourceType maps to TV.
                Tizen.TV.Service.SourceList.SourceList.ChangeSource(0);
                Logger.Debug("Change to LiveTV mode");
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        private void InitCurrentSource()
        {
            GetCurrentSource(ref CurrentSource);
            Logger.Info("CurrentSource: " + CurrentSource.ToString());

            //LiveTV is DTV Main
            if (CurrentSource == Types.Source.DtvSub)
                CurrentSource = Types.Source.DtvMain;

            try
            {
                SystemSettings.GetValueString(SystemSettingsKey.MemoryEdenSourceCurrentSource, out string src);
                Logger.Info("memory/eden/source/current_source : " + src);
                // The setting is parsed as JSON only when it starts with a brace; an empty or
                // other value means the tuner source decides, through DEFAULT. Example:
                // source_type usb with a mount_path gives USB with that path as the key, while
                // tv-service gives DEFAULT.
                if (!string.IsNullOrEmpty(src) && src.StartsWith("{"))
                {
                    var json = System.Text.Json.JsonDocument.Parse(src);
                    switch (json.RootElement.GetProperty("source_type").GetString())
                    {
                        case "tv-service":
                            CurrentSourceType = "DEFAULT";
                            break;
                        case "vc-service":
                            CurrentSourceType = "DEFAULT";
                            break;
                        case "usb":
                            CurrentSourceType = "USB";
                            CurrentSourceKey = json.RootElement.GetProperty("mount_path").GetString();
                            break;
                        case "dlna":
                            CurrentSourceType = "DLNA";
                            CurrentSourceKey = json.RootElement.GetProperty("uuid").GetString();
                            break;
                        case "widi":
                            CurrentSourceType = "WIDI";
                            CurrentSourceKey = json.RootElement.GetProperty("uuid").GetString();
                            break;
                        case "app-source":
                        case "rvu":
                        case "ptp":
                        // App, RVU, PTP and unknown types give NA, which CheckCurrentSource never
                        // matches, so no item is marked active.
                        default:
                            CurrentSourceType = "NA";
                            break;

                    }
                    json.Dispose();
                }
                else
                {
                    CurrentSourceType = "DEFAULT";
                }
            }
            catch (Exception e)
            {
                // A parse error or a missing property ends here, and CurrentSourceKey keeps
                // whatever value it already had.
                Logger.Error(e.Message);
                // Set default source if failed to get current source.
                CurrentSourceType = "DEFAULT";
            }

            Logger.Error("Source Type: " + CurrentSourceType);
            Logger.Error("Source Key: " + CurrentSourceKey);
        }

        private bool CheckCurrentSource(SourceData data)
        {
            // Each category compares a different field. DEFAULT compares the raw id with the
            // numeric tuner source, USB compares the device path from GetUsbData with the stored
            // mount path, and DLNA and WIDI compare the unique key with the stored uuid. A null or
            // NA category returns false.
            switch (CurrentSourceType)
            {
                case "DEFAULT":
                    if (data.GetSourceId() == (int)CurrentSource)
                        return true;
                    break;
                case "USB":
                    if (data.GetSourceType() == SourceData.SourceType.USB)
                    {
                        try
                        {
                            Tizen.TV.Service.SourceList.SourceList.GetUsbData(data.GetKey(), out var usbData);
                            if (usbData.devicePath == CurrentSourceKey)
                                return true;
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e.Message);
                            return false;
                        }
                    }
                    break;
                case "DLNA":
                    if (data.GetSourceType() == SourceData.SourceType.DLNA)
                    {
                        if (data.GetKey() == CurrentSourceKey)
                            return true;
                    }
                    break;
                case "WIDI":
                    if (data.GetSourceType() == SourceData.SourceType.WIDI)
                    {
                        if (data.GetKey() == CurrentSourceKey)
                            return true;
                    }
                    break;
                default:
                    return false;
            }
            return false;
        }

        private void OnCurrentSourceChanged(SystemSettingsKey key, nint userData)
        {
            Logger.Debug("OnCurrentSourceChanged");
            currentSourceChanged?.Invoke();
        }
    }
}
