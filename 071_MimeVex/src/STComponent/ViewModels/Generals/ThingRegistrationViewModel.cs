/*
 * Reports whether this TV is registered as a SmartThings thing and whether that registration uses
 * the same SSO account, from JSON strings held in two vconf keys. An instance subscribes to
 * changes of the registration-message key, keeps the parsed same-account flag and raises
 * PropertyChanged when it flips. Static helpers read either key on demand and return false on any
 * read or parse error. Another static helper finds the location that holds the logged-in screen
 * device. Disposing the instance disposes the bag that holds the vconf subscription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using MimeVex.Utility;
using RendaVan.Common;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using Tizen.TV.System;

namespace MimeVex.STComponent.ViewModels.Generals
{
    /// <summary>
    /// Responsible for checking TV registration information.
    /// </summary>
    internal class ThingRegistrationViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Holds the vconf change subscription made in InitTVRegister, so that Dispose can release
        /// it.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        private bool disposedValue;

        /// <summary>
        /// Cached same-account flag. It is set once at construction and then only updated by
        /// OnTVRegisterInfoChange.
        /// </summary>
        private bool isTVRegisteredSameAccount;

        public ThingRegistrationViewModel()
        {
            InitTVRegister();
        }

        /// <summary>
        /// When this value is false, it means TV didn't register as thing yet.
        /// </summary>
        /// <returns>Whether TV is registered with same SSO account or not.</returns>
        public static bool GetIsTVRegisteredSameAccount()
        {
            try
            {
                // A missing key, bad JSON or a non-numeric value all throw into the catch below,
                // which returns false.
                return ParseTVRegisteredSameAccount(Vconf.GetString(TVRegisterInfoVconf));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                Logger.Error("Failed on reading vconf: " + TVRegisterInfoVconf);
                Logger.Error("Continue with assuming false");
                return false;
            }
        }

        /// <summary>
        /// Get LocationId TV registered
        /// </summary>
        /// <returns>string that LocationId</returns>
        public static string GetThingRegisteredLocationId()
        {
            var locationId = string.Empty;
            // Maps each location ID to the device IDs of all its nested groups, flattened into one
            // list.
            var devicesByLocationRooms = RendaVan.STViewModel.SmartThingsViewModel
                .GetInstance(false).GetAllDevices().ToDictionary(kv => kv.Key.LocationId,
                    kv => kv.Value.SelectMany(c => c.Value).Select(device => device.DeviceId).ToList());

            var loginedScreenDeviceId = VconfTool.GetLoginedScreenDeviceId();
            Logger.Info("current device : " + loginedScreenDeviceId);
            // The first location whose list contains the logged-in screen device wins. If none
            // does, an empty string is returned.
            foreach (var kv in devicesByLocationRooms)
            {
                if (kv.Value.Contains(loginedScreenDeviceId))
                {
                    locationId = kv.Key;
                    break;
                }
            }

            Logger.Info("Thing Registered LocationId : " + locationId);
            return locationId;
        }

        public bool IsTVRegisteredSameAccount => isTVRegisteredSameAccount;

        /// <summary>
        /// Register observer to track TV registration information change.
        /// </summary>
        private void InitTVRegister()
        {
            // The subscription is registered before the initial read. RegisterBy yields null when
            // NotifyKeyChanged returns nonzero.
            disposeBag.Add(NativeCallback<Vconf.VconfCallBack>
                .RegisterBy(handle =>
                {
                    if (Vconf.NotifyKeyChanged(TVRegisterInfoVconf, handle, IntPtr.Zero) != 0)
                    {
                        Logger.Error("Failed to register vconf: " + TVRegisterInfoVconf);
                        return null;
                    }

                    return handle;
                })
                .UnregisterBy(handle =>
                {
                    // Only a non-null handle is passed to IgnoreKeyChanged. A failure there is
                    // logged but not thrown.
                    if (handle != null)
                    {
                        if (Vconf.IgnoreKeyChanged(TVRegisterInfoVconf, handle) != 0)
                        {
                            Logger.Error("Failed to unregister vconf: " + TVRegisterInfoVconf);
                        }
                    }

                    return null;
                })
                .Subscribe(OnTVRegisterInfoChange));

            try
            {
                // If this read or parse fails, the flag keeps its default false until a change
                // notification arrives.
                var tvRegisterInfo = Vconf.GetString(TVRegisterInfoVconf);
                isTVRegisteredSameAccount = ParseTVRegisteredSameAccount(tvRegisterInfo);
            }
            catch (Exception e)
            {
                Logger.Error("Failed to init IsTVRegisteredSameAccount");
                Logger.Error(e.Source);
                return;
            }
        }

        /// <summary>
        /// Callback that parse current TV registration info.
        /// </summary>
        /// <param name="node">Vconf data node pointer.</param>
        /// <param name="c">Pointer to arguments passed to vconf monitoring handle.</param>
        private void OnTVRegisterInfoChange(IntPtr node, IntPtr c)
        {
            try
            {
                // The native node is copied into a VconfKeyNode struct so that its string value
                // can be read.
                var vconfKeyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                var isCurrentTVRegisteredSameAccount = ParseTVRegisteredSameAccount(
                    Vconf.KeynodeGetStr(ref vconfKeyNode));
                // PropertyChanged fires only when the parsed value differs from the cached one, so
                // repeated identical writes raise no event.
                if (isTVRegisteredSameAccount != isCurrentTVRegisteredSameAccount)
                {
                    isTVRegisteredSameAccount = isCurrentTVRegisteredSameAccount;
                    NotifyPropertyChanged(nameof(IsTVRegisteredSameAccount));
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed to update IsTVRegisteredSameAccount");
                Logger.Error(e.Source);
                return;
            }
        }

        private static bool ParseTVRegisteredSameAccount(string info)
        {
            // The key is read from the top-level JSON object. If it is absent, the result is false
            // rather than an exception.
            if (!JObject.Parse(info).TryGetValue("soundbar_availability", out var val))
            {
                Logger.Error("soundbar_availability is null");
                return false;
            }

            // Only 1 counts as the same account. For example, 2 (a different account) or any other
            // number gives false.
            if ((int) val == 1)
            {
                Logger.Debug("TV register with same sso account");
                return true;
            }

            Logger.Debug("TV is not registered with same sso account");
            return false;
        }

        /// <summary>
        /// Check whether this TV registered as device or link account.
        /// Can be used to check when SmartThings raise the app without ssoToken.
        /// </summary>
        /// <returns></returns>
        public static bool IsTVRegisteredAsThing()
        {
            try
            {
                return ParseTVRegisteredAsThing(Vconf.GetString(TVRegisteredAsThingVconf));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                Logger.Error("Failed on reading vconf: " + TVRegisteredAsThingVconf);
                Logger.Error("Continue with assuming false");
                return false;
            }
        }

        private static bool ParseTVRegisteredAsThing(string info)
        {
            // A missing "signup" key gives false. A value that cannot be cast to bool throws,
            // which IsTVRegisteredAsThing catches and turns into false.
            if (!JObject.Parse(info).TryGetValue("signup", out var val))
            {
                Logger.Error("signup is null");
                return false;
            }

            if ((bool) val)
            {
                Logger.Debug("TV register as thing");
                return true;
            }

            Logger.Debug("TV is not registered as thing");
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue guard makes repeated Dispose calls a no-op after the first.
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
            // The bag is disposed only on the explicit Dispose path.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // "memory/easysetup_mediator/message" contains below key and value
        // {"soundbar_availability":1} //Register to thing with same sso account
        // {"soundbar_availability":2} //Register to thing with different sso account
        private static readonly string TVRegisterInfoVconf = "memory/easysetup_mediator/message";

        // "db/es_master/signup_info" contains below key and value
        // {"signup":true}
        private static readonly string TVRegisteredAsThingVconf = "db/es_master/signup_info";
    }
}
