/*
 * Connects managed audio-analysis state to a native GL library through P/Invoke, acting as the
 * renderer of a GLSurfaceView. Setter methods only store a value and raise a matching dirty flag.
 * Draw runs once per frame: it pushes each pending update to native code, advances the native
 * scene with OnUpdateGlApp, then frees that frame's unmanaged band buffer. Band values are copied
 * into a managed array when they arrive and copied again into a fresh HGlobal block when they are
 * flushed, so the caller's pointer never has to outlive its own call. Initialize must run before
 * the per-frame calls, because it creates the native app that every later native call drives.
 */
using System;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.TV.FLUX;
using Tizen.TV.System.Information;

namespace Com.Quavilor.TV.SoundWallApp
{
    public class GLRenderer : IGLSurfaceViewRenderer
    {
        /// <summary>
        /// Dirty flags: each is set by its setter and cleared in CheckIsUpdatedData once the value
        /// reaches native code. Several setter calls between frames therefore collapse into one
        /// native call carrying the last value.
        /// </summary>
        private bool isUpdateTrackChange = false;
        private bool isUpdateSoundClass = false;
        private bool isUpdateRotateInfo = false;
        private bool isUpdateBandInfo = false;
        private bool isUpdateSpeakerInfo = false;
        private bool isUpdateBeatsInfo = false;
        /// <summary>
        /// True only while bandInfoPtr.bands holds an HGlobal block from AllocBandInfo;
        /// DisposeBandInfo checks it, so the block is freed at most once.
        /// </summary>
        private bool isAllocBandInfo = false;
        public const string libName = "libgl-demo-app.so";
        /// <summary>
        /// Read once at construction from the running application's shared-resource directory and
        /// passed to the native create call.
        /// </summary>
        private readonly string resPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedResource;

        /// <summary>
        /// Owns unmanaged memory only between AllocBandInfo and DisposeBandInfo, which both run
        /// within a single Draw.
        /// </summary>
        private MsgController.BandsInfoPtr bandInfoPtr;
        private MsgController.BeatsInfo beatInfoPtr;
        private SpeakerInfo speakerInfo;
        private SoundClass soundClass;
        private RotateInfo rotateInfo;
        private ChipsetID chipsetID = ChipsetID.ETC;

        private int bandNum;
        /// <summary>
        /// Fixed at 16 floats. Both SetBandInfo and AllocBandInfo copy exactly this many values
        /// whatever bandNum says, so each incoming band buffer must hold at least 16 floats.
        /// </summary>
        private readonly float[] bandInfoValue = new float[16];

        /// <summary>
        /// Each extern binds to libName on first call. A missing library or entry point throws at
        /// that call, and Initialize, Terminate and Draw catch and log it.
        /// </summary>
        [DllImport(libName)]
        public static extern void OnCreateGlApp(string resPath, RotateInfo rotationInfo);

        [DllImport(libName)]
        public static extern void OnUpdateGlApp();

        [DllImport(libName)]
        public static extern void OnTerminateGlApp();

        /// <summary>
        /// The ref struct is passed as a pointer, so native code reads bandNum and the bands
        /// pointer straight from the caller's struct.
        /// </summary>
        [DllImport(libName)]
        public static extern void UpdateBandsInfo(ref MsgController.BandsInfoPtr curBandsInfo);

        [DllImport(libName)]
        public static extern void UpdateSoundClass(SoundClass curSoundClass);

        [DllImport(libName)]
        public static extern void UpdateSpeakerInfo(SpeakerInfo curSpeakerInfo);

        [DllImport(libName)]
        public static extern void UpdateRotateInfo(RotateInfo curRotateInfo);

        [DllImport(libName)]
        public static extern void UpdateTrackChange();

        [DllImport(libName)]
        public static extern void UpdateBeatsInfo(ref MsgController.BeatsInfo beatsInfo);

        [DllImport(libName)]
        public static extern void StartRotatingDevice(RotateInfo toRotation);

        [DllImport(libName)]
        public static extern void UpdateRotationDegree(float degree);

        /// <summary>
        /// Only stores the orientation. No native code runs until Initialize, which hands the
        /// stored value to the native create call.
        /// </summary>
        public GLRenderer(RotateInfo rotateInfo)
        {
            this.rotateInfo = rotateInfo;
            Logger.Debug("GLRenderer(" + rotateInfo.ToString());
        }

        /// <summary>
        /// Creates the native app using resPath and the most recently stored orientation. An
        /// exception is logged and not rethrown, so the renderer stays alive and later native calls
        /// may fail the same way.
        /// </summary>
        public void Initialize(uint width, uint height)
        {
            Logger.Debug("Init call, width/height : " + width.ToString() + height.ToString() + ", Resource path : " + resPath + " Orientation:" + rotateInfo.ToString());
            try
            {
                OnCreateGlApp(resPath, rotateInfo);
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
            }
        }

        public void Terminate()
        {
            Logger.Debug();
            try
            {
                OnTerminateGlApp();
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
            }
            Logger.Debug();
        }

        /// <summary>
        /// Splits the model name on underscores and compares the second segment with "NIKEL"; for
        /// example "A_NIKEL_B" becomes ["A","NIKEL","B"], so index 1 matches and the chipset
        /// becomes NIKEL. A name with no underscore throws at index 1, and a null result throws on
        /// Split. The exception is caught and chipsetID keeps its previous value.
        /// </summary>
        private void CheckChipsetID()
        {
            try
            {
                SystemSettings.GetValueString(SystemSettingsKey.TvNameInModel, out string result);
                if (result.Split(new string[] { "_" }, StringSplitOptions.None)[1] == ChipsetID.NIKEL.ToString())
                {
                    chipsetID = ChipsetID.NIKEL;
                }
                else
                {
                    chipsetID = ChipsetID.ETC;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
            }
        }

        /// <summary>
        /// The order is fixed: pending updates are flushed first, then the native frame runs, and
        /// only then is the band buffer freed, so the pointer given to native code in the flush
        /// stays valid until OnUpdateGlApp has returned.
        /// </summary>
        public void Draw()
        {
            try
            {
                CheckIsUpdatedData();
                OnUpdateGlApp();

                if (isAllocBandInfo)
                {
                    DisposeBandInfo();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Each flag is cleared only after its native call returns. If a call throws, Draw catches
        /// the exception, the flag stays set, and the same update is retried on the next frame. A
        /// track change is sent before the other updates in the same frame.
        /// </summary>
        public void CheckIsUpdatedData()
        {
            if (isUpdateTrackChange)
            {
                UpdateTrackChange();
                isUpdateTrackChange = false;
            }

            if (isUpdateBandInfo)
            {
                CallUpdateBandsInfo();
                isUpdateBandInfo = false;
            }

            if (isUpdateSoundClass)
            {
                UpdateSoundClass(soundClass);
                isUpdateSoundClass = false;
            }

            if (isUpdateSpeakerInfo)
            {
                UpdateSpeakerInfo(speakerInfo);
                isUpdateSpeakerInfo = false;
            }

            if (isUpdateRotateInfo)
            {
                isUpdateRotateInfo = false;
            }

            if (isUpdateBeatsInfo)
            {
                UpdateBeatsInfo(ref beatInfoPtr);
                isUpdateBeatsInfo = false;
            }
        }

        /// <summary>
        /// Passes the caller's struct straight through with no copy, so the caller's band buffer
        /// must stay valid for the length of this call.
        /// </summary>
        public void UpdateInfo(ref MsgController.BandsInfoPtr curBandsInfo)
        {
            UpdateBandsInfo(ref curBandsInfo);
        }

        /// <summary>
        /// Each call allocates a new block; the Draw that made this call frees it after its native
        /// frame.
        /// </summary>
        public void CallUpdateBandsInfo()
        {
            AllocBandInfo();
            UpdateBandsInfo(ref bandInfoPtr);
        }

        /// <summary>
        /// Like the other Call* setters, this only records the value. Native code receives it on
        /// the next Draw, and only the last value set before that frame.
        /// </summary>
        public void CallUpdateSound3DInfo(SpeakerInfo curSpeakerInfo)
        {
            speakerInfo = curSpeakerInfo;
            isUpdateSpeakerInfo = true;
        }

        public void CallUpdateSoundClass(SoundClass curSoundClass)
        {
            soundClass = curSoundClass;
            isUpdateSoundClass = true;
        }

        public void CallUpdateRotateInfo(RotateInfo curRotateInfo)
        {
            rotateInfo = curRotateInfo;
            isUpdateRotateInfo = true;
        }

        public void CallUpdateTrackChange()
        {
            isUpdateTrackChange = true;
        }

        /// <summary>
        /// Copies both fields into the renderer's own struct, which is passed by ref to native code
        /// on the next Draw.
        /// </summary>
        public void SetBeatsInfo(ref MsgController.BeatsInfo beatsInfo)
        {
            beatInfoPtr.beatNum = beatsInfo.beatNum;
            beatInfoPtr.beats = beatsInfo.beats;
            isUpdateBeatsInfo = true;
        }

        /// <summary>
        /// Reads 16 floats out of the caller's unmanaged buffer right away. bandNum is stored
        /// separately and does not limit the copy: with bandNum 8, all 16 floats are still read.
        /// </summary>
        public void SetBandInfo(MsgController.BandsInfoPtr curBandsInfo)
        {
            Marshal.Copy(curBandsInfo.bands, bandInfoValue, 0, bandInfoValue.Length);
            bandNum = curBandsInfo.bandNum;
            isUpdateBandInfo = true;
        }

        /// <summary>
        /// Allocates SizeOf(float) × 16 = 4 × 16 = 64 bytes and fills it from bandInfoValue, so
        /// native code sees the values as they stood at the last SetBandInfo.
        /// </summary>
        public void AllocBandInfo()
        {
            bandInfoPtr.bandNum = bandNum;
            bandInfoPtr.bands = Marshal.AllocHGlobal((Marshal.SizeOf(typeof(float)) * bandInfoValue.Length));
            Marshal.Copy(bandInfoValue, 0, bandInfoPtr.bands, bandInfoValue.Length);
            isAllocBandInfo = true;
        }

        /// <summary>
        /// Resets the flag after freeing, so a second call does nothing.
        /// </summary>
        public void DisposeBandInfo()
        {
            if (isAllocBandInfo)
            {
                Marshal.FreeHGlobal(bandInfoPtr.bands);
                isAllocBandInfo = false;
            }
        }

        /// <summary>
        /// Unlike the deferred setters, this and CallUpdateRotationDegree call native code at once,
        /// on the caller's thread, rather than on the next Draw.
        /// </summary>
        public void CallStartRotatingDevice(RotateInfo toRotation)
        {
            StartRotatingDevice(toRotation);
        }

        public void CallUpdateRotationDegree(float degree)
        {
            Logger.Debug("Degree:" + degree.ToString());
            UpdateRotationDegree(degree);
        }
    }
}
