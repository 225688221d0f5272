/*
 * Reports the panel's resolution class and rotation. Resolution comes from a system-info panel
 * height read once and cached: 1080 means FHD and any other value means UHD. Rotation is cached in
 * a private singleton that reads db/sysman/rotation_state when it is built and subscribes to vconf
 * changes on that key. On a changed value it updates the cache, raises a RotationChanged data
 * event and sends a screen-orientation KPI log. GetAngle turns the four physical rotation states
 * into degrees.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class PanelInfo
    {
        /// <summary>
        /// Rotated270 and Rotated90 have no entry, so GetAngle returns 0 for them.
        /// </summary>
        static Dictionary<RotationState, int> angle = new Dictionary<RotationState, int>
        {
            [RotationState.Portrait] = 90,
            [RotationState.Landscape] = 0,
            [RotationState.PortraitReverse] = 270,
            [RotationState.LandscapeReverse] = 180
        };

        //0: Portrait, 1: Landscape, 2: Portrait(reverse), 3: Landscape(reverse)
        private sealed class RotationInfo
        {
            /// <summary>
            /// Stays Landscape if the initial read fails; after that only the change callback
            /// writes it.
            /// </summary>
            RotationState currentRotationState = RotationState.Landscape;

            /// <summary>
            /// Building this instance performs the initial read and registers the change callback.
            /// </summary>
            public static RotationInfo Instance { get; } = new RotationInfo();

            RotationInfo()
            {
                try
                {
                    currentRotationState = CurrentStateVconf;
                    ArtLog.E($"currentRotationState:{currentRotationState}");
                    // Registered after the initial read so the cache holds a value before any
                    // change notification arrives.
                    Vconf.NotifyKeyChanged("db/sysman/rotation_state", RotationChangedCallback, IntPtr.Zero);
                }
                catch(Exception e)
                {
                    ArtLog.Exception(e);
                }
            }

            void RotationChangedCallback(IntPtr node, IntPtr userData)
            {
                try
                {
                    // The native node is copied into a managed struct so its integer value can be
                    // read.
                    VconfKeyNode n = Marshal.PtrToStructure<VconfKeyNode>(node);

                    // fetch key value : exist returns value, not exist returns -1
                    int value = Vconf.KeynodeGetInt(ref n);

                    if (value == -1)
                    {
                        return;
                    }

                    // The cast has no range check, so a value outside the declared members becomes
                    // an unnamed enum value.
                    RotationState rotationState = (RotationState)value;
                    ArtLog.E($"value {value} =>rotationState:{rotationState} / currentRotationState:{currentRotationState}");

                    // The event and KPI log are sent only on a real change, so repeated
                    // notifications with the same value are ignored.
                    if (currentRotationState != rotationState)
                    {
                        currentRotationState = rotationState;

                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.RotationChanged));

                        KPILog.Instance.EV025_SCREEN_ORIENTATION.Orientation = currentRotationState;
                        KPILog.Instance.EV025_SCREEN_ORIENTATION.SendKPILog(KPIServiceType.Art);
                    }
                }
                catch (Exception e)
                {
                    ArtLog.Exception(e);
                }
            }

            RotationState CurrentStateVconf
            {
                get {
                    // Fallback used when the vconf read fails.
                    RotationState rotationState = RotationState.Landscape;

                    if (VconfKeyUtil.GetVconfInt("db/sysman/rotation_state", out int value))
                    {
                        rotationState = (RotationState)value;
                    }

                    ArtLog.E($"vconf curr rotation : {value} : {rotationState}");
                    return rotationState;
                }
            }

            public RotationState CurrentState
            {
                get {
                    ArtLog.E($"curr {currentRotationState}");
                    return currentRotationState;
                }
            }
        }

        /// <summary>
        /// The system-info query runs once on first use, and later reads reuse the cached height.
        /// </summary>
        static Lazy<int> lazyPanelResolutionHeight = new Lazy<int>(() => system_info.GetCustomInt(SystemInfoKeyDefine.PanelResolutionHeight));

        //Width : 1920, Height : 1080
        public enum Resolution
        {
            FHD = 0,
            //Width : 3840 Height : 2160
            UHD = 1,
            // names the art UI (067) uses
            Fhd = FHD,
        }

        /// <summary>
        /// Values 0 to 3 follow the order in the comment above RotationInfo; Rotated270 and
        /// Rotated90 lie outside that range.
        /// </summary>
        public enum RotationState
        {
            Portrait = 0,
            Landscape = 1,
            PortraitReverse = 2,
            LandscapeReverse = 3,
            // names the art UI (067) uses
            Rotated270 = 4,
            Rotated90 = 5,
        }

        public static Resolution CurrentResolution
        {
            get {
                ArtLog.E($"height : {lazyPanelResolutionHeight.Value}");
                // Example: 2160 gives UHD, and so does any height that is not exactly 1080, such
                // as 0 or 720.
                if (lazyPanelResolutionHeight.Value != 1080)
                {
                    return Resolution.UHD;
                }
                return Resolution.FHD;
            }
        }

        public static int PanelResolutionHeight
        {
            get {
                ArtLog.E($"height : {lazyPanelResolutionHeight.Value}");
                return lazyPanelResolutionHeight.Value;
            }
        }

        public static RotationState CurrentRotation
        {
            get {
                return RotationInfo.Instance.CurrentState;
            }
        }
        public static bool IsPortraitMode()
        {
            // Only Portrait and PortraitReverse count as portrait; Rotated90 and Rotated270 do
            // not.
            if (CurrentRotation != RotationState.Portrait && CurrentRotation != RotationState.PortraitReverse)
            {
                return false;
            }
            return true;
        }

        public static bool IsFHDResolution()
        {
            if (CurrentResolution != Resolution.FHD)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Example: PortraitReverse gives 270; an unmapped state gives 0, the same as Landscape.
        /// </summary>
        public static int GetAngle(RotationState rotationState)
        {
            if (angle.TryGetValue(rotationState, out int ang))
            {
                ArtLog.E($"rotationState({rotationState}) => Angle({ang}) ");
                return ang;
            }

            ArtLog.E($"can not support rotationState({rotationState}): return 0");
            return 0;
        }
    }
}
