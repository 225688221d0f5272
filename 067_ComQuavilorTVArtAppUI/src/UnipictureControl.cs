/*
 * Owns the main picture decoder object behind a process-wide singleton and drives it to show one
 * art image on the TV window, with an optional second object on a different scaler. Play waits for
 * the window and sets up the decoder while, in parallel, it loads the file bytes. It then pins
 * those bytes and pushes them through create, parse, decode, render and rotate, retrying when a
 * step throws. Access to the main object goes through uniLock, and DestroyUnipictureInstance
 * clears it so the next Play builds a fresh one. The display area is one static rectangle that
 * SetDisplayRect resizes and every draw reads.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Tizen.TV.Multimedia;
using Tizen.NUI;
using Tizen.TV.NUI;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.ErrorDefine;
using Tizen.TV.System.PAM;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class UniPictureControl
    {
        /// <summary>
        /// Called only by the Instance initializer below, so multi mode is enabled once, before any
        /// picture object exists.
        /// </summary>
        private UniPictureControl()
        {
            // multi mode set
            Unipicture.EnableMultiMode(1);
        }

        public static UniPictureControl Instance { get; } = new UniPictureControl();

        /// <summary>
        /// Main picture object; null until Play or its init step builds one, and null again after
        /// DestroyUnipictureInstance. Guarded by uniLock.
        /// </summary>
        private Unipicture unipictureInstance;
        /// <summary>
        /// Second object on the HPS scaler, handled only by SetSubscalerRes and UnSetSubscalerRes,
        /// which do not take uniLock.
        /// </summary>
        private Unipicture unipictureSubInstance;

        private readonly object uniLock = new object();
        /// <summary>
        /// Area passed to SetPictureDisplayArea on every draw; starts at 1920x1080 at origin 0,0,
        /// and only its width and height change later.
        /// </summary>
        private static UnipictureZoomRect displayRect = new UnipictureZoomRect { X = 0, Y = 0, Width = 1920, Height = 1080 };

        /// <summary>
        /// Reports whether the main object exists, not whether an image has been rendered: a Play
        /// that stops at the decode check still leaves this true.
        /// </summary>
        public bool IsPlaying()
        {
            bool isPlaying = true;
            lock (uniLock)
            {
                isPlaying = (unipictureInstance != null);
            }
            ArtLog.E($"IsPlaying = {isPlaying}");
            return isPlaying;
        }

        public async Task<ErrorType> Play(Content cont, string path, RequestFullScreenType requestType, PanelInfo.RotationState rotationState)
        {
            ArtLog.E($"play {cont?.ContentID} ,{path} ,{requestType}, {rotationState}, ({PanelInfo.CurrentRotation})");

            // Polls every 20 ms for the window to resume; after 501 polls, roughly ten seconds, it
            // gives up and reports false. Once the window has resumed, it builds the main object
            // only if none exists, so repeated plays reuse it.
            Task<bool> init = Task.Run(() =>
            {
                ArtLog.C("uni init+");

                ArtLog.C("wait for window resume");
                int i = 0;
                while (!WindowControl.Instance.IsResumed)
                {
                    Task.Delay(20).Wait();
                    i++;
                    if (i > 500)
                    {
                        ArtLog.C("window timeout-");
                        return false;
                    }
                }
                ArtLog.C("resume done");

                lock (uniLock)
                {
                    if (unipictureInstance == null)
                    {
                        ArtLog.C("make uni inst ");
                        unipictureInstance = new Unipicture();
                        ArtLog.C("set uni scalertype ");
                        unipictureInstance.SetScalerType(UnipictureScalerType.Scaler_CPS);
                        ArtLog.C("init displayforNUI");
                        unipictureInstance.InitDisplayForNUI(TVWindow.GetWindowHandle(Window.Instance));
                        ArtLog.C("set AvocFlag");
                        unipictureInstance.SetAvocFlag(UnipictureAvocFlag.PictureAVOC_ENABLE);
                    }
                }

                ArtLog.C("uni init-");
                return true;
            });

            // Runs in parallel with init. Returns null for a missing content, an empty path or an
            // absent file; otherwise returns decrypted bytes when the content needs decrypting, or
            // the raw file bytes.
            Task<byte[]> decrypt = Task.Run(() =>
            {
                if (cont == null || string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    ArtLog.E("inv params");
                    return null;
                }

                ArtLog.C("GetBuffer - START");

                byte[] buffer = null;
                if (cont.IsNeedDecrypt())
                {
                    buffer = SecurityControl.Instance.Decrypt(path, cont.ContentKey, cont.MasterKeyID);
                }
                else
                {
                    buffer = File.ReadAllBytes(path);
                }

                ArtLog.C("GetBuffer - END");
                return buffer;
            });

            // Both tasks are awaited before either result is checked, so a window timeout is
            // reported as an init failure even when loading also failed.
            bool initDone = await init.ConfigureAwait(false);
            byte[] buf = await decrypt.ConfigureAwait(false);

            if (!initDone)
            {
                ArtLog.E("failed to init");
                return ErrorType.ERR_RESOURCE_INIT_FAIL;
            }

            if (buf == null || buf.Length == 0)
            {
                ArtLog.E("decrypt fail");

                return ErrorType.ERR_DECODING_FAIL;
            }

            ArtLog.C("decrypt & init ready");

            // The window can pause again after the init task saw it resumed, so this is checked
            // once more before any drawing.
            if (WindowControl.Instance.IsResumed == false)
            {
                ArtLog.E("invalid window state. so can't play unipicture. it can occur resource issue");
                return ErrorType.ERR_INVALID_WINDOW_STATE;
            }

            // Pinning keeps the buffer at a fixed address while the native create call reads it
            // through ptr; the handle is released only after the retry loop.
            GCHandle hnd = GCHandle.Alloc(buf, GCHandleType.Pinned);
            IntPtr ptr = hnd.AddrOfPinnedObject();
            int retry = 0;
            bool bShowRes = false;

            // Up to five attempts, stopping early on success or when the window leaves the resumed
            // state. If the window is already paused, the loop never runs and the result is a
            // resource init failure.
            while (retry < 5 && bShowRes == false && WindowControl.Instance.IsResumed == true)
            {
                //retry code only guard create fail.
                //if process create->render. And create is success but rendering is failed. So can't provide cuation.
                ArtLog.C($"draw retry {retry}");

                try
                {
                    lock (uniLock)
                    {
                        // After a failed attempt the catch has destroyed the object, so it is
                        // rebuilt here with the same settings as the init task.
                        if (unipictureInstance == null)
                        {
                            unipictureInstance = new Unipicture();
                            unipictureInstance.SetScalerType(UnipictureScalerType.Scaler_CPS);
                            unipictureInstance.InitDisplayForNUI(TVWindow.GetWindowHandle(Window.Instance));
                            unipictureInstance.SetAvocFlag(UnipictureAvocFlag.PictureAVOC_ENABLE);
                        }
                        DataAPI.SetArtPictureSettting(AppUIStatus.ART_PICTURE, false, false);
                        // Drops the previous picture before loading the new buffer.
                        // DestroyUnipictureHandle logs and swallows its own errors, and
                        // re-entering uniLock from the same thread is allowed by a C# lock.
                        DestroyUnipictureHandle();
                        unipictureInstance.CreateFromBuffer(ptr, buf.Length);
                        // Sizes above 3840x2160 are only logged; drawing continues with them.
                        if (displayRect.Width > 3840 || displayRect.Height > 2160)
                        {
                            ArtLog.E($"not suport resolution [{displayRect.Width}] * [{displayRect.Height}]");
                        }
                        ArtLog.I($"[{displayRect.Width}] * [{displayRect.Height}]");
                        unipictureInstance.SetPictureDisplayArea(displayRect);
                        unipictureInstance.SetGeometrySize(UnipictureGeometryMode.Geometry_Full_1);
                        // The display value is held at 0 while the buffer is parsed and decoded,
                        // and it is set to 1 just before render.
                        unipictureInstance.SetDisplayValue(0);
                        unipictureInstance.Parse();
                        unipictureInstance.Decode();
                        unipictureInstance.SetDisplayValue(1);
                        if (rotationState == PanelInfo.RotationState.Landscape)
                        {
                            // only Landscape is not involed two-stage rotation process
                            unipictureInstance.Render();
                        }
                        else
                        {
                            // The first rotation of the two-stage rotation process.
                            // Because the Mixer rotation that uses the TV Hardware accelerator cannot schedule the rotation at the next vertical sync point.
                            // So the software rotation must be used until the two-stage rotation process is complete if the device rotation happens during Art Mode.
                            unipictureInstance.SetMixerRender(true);
                            unipictureInstance.Render();
                            unipictureInstance.SetMixerRender(false);
                        }
                        BurnInPreventionControl.Instance.UpdateBurnInCheckTimerStatus();
                        // For any non-landscape state the picture is turned to the angle
                        // PanelInfo.GetAngle gives for that state, after render and the burn-in
                        // timer update.
                        if (rotationState != PanelInfo.RotationState.Landscape)
                        {
                            int angle = PanelInfo.GetAngle(rotationState);
                            ArtLog.E($"angle({angle})");
                            // Rotate unipicturce to the physical screen direction 
                            unipictureInstance.Rotate(angle);
                        }
                        // Set only after every step above has succeeded; this ends the loop.
                        bShowRes = true;
                    }

                    ArtLog.E($" play done");
                }
                catch (Exception e)
                {
                    // Any failing step tears down the whole main object, waits 100 ms and counts
                    // one attempt, so the next pass starts from a freshly built object.
                    ArtLog.E(e.ToString());
                    DestroyUnipictureInstance();
                    Task.Delay(100).Wait();
                    retry++;
                }
            }

            // The catch inside the loop keeps draw exceptions from skipping this release.
            hnd.Free();

            // Exhausted retries and a window that paused mid-loop both map to a resource init
            // failure.
            return bShowRes ? ErrorType.NO_ERROR : ErrorType.ERR_RESOURCE_INIT_FAIL;
        }

        /// <summary>
        /// Releases the picture, then the display, then the object itself, and clears the field so
        /// the next Play builds a new one. Does nothing when no object exists; errors are logged,
        /// not thrown.
        /// </summary>
        public void DestroyUnipictureInstance()
        {
            ArtLog.E("DestroyUnipicture Start");
            try
            {
                lock (uniLock)
                {
                    if (unipictureInstance != null)
                    {
                        DestroyUnipictureHandle();
                        unipictureInstance.DestroyDisplay();
                        unipictureInstance.Dispose();
                        unipictureInstance = null;
                    }
                }
            }
            catch (Exception erase)
            {
                ArtLog.E($"Fail to destroy unipicture {erase}");
            }
            ArtLog.E("DestroyUnipicture End");
        }

        /// <summary>
        /// Changes only the width and height of the shared rectangle, without taking uniLock; the
        /// new size applies from the next draw.
        /// </summary>
        public void SetDisplayRect(int w, int h)
        {
            displayRect.Width = w;
            displayRect.Height = h;
            ArtLog.I($"[{displayRect.Width}] * [{displayRect.Height}]");
        }

        /// <summary>
        /// Builds the HPS-scaler object only when none exists and the background control reports
        /// Standby; otherwise it changes nothing.
        /// </summary>
        public void SetSubscalerRes()
        {
            //only support single instance of BGM updaters
            if (unipictureSubInstance == null && BGControl.Instance.GetCurrentBGState() == DisplayState.Standby)
            {
                ArtLog.E(" Set Sub Scaler Resource ");
                unipictureSubInstance = new Unipicture();
                unipictureSubInstance.SetScalerType(UnipictureScalerType.Scaler_HPS);
                unipictureSubInstance.InitDisplayForNUI(TVWindow.GetWindowHandle(Window.Instance));
                unipictureSubInstance.SetAvocFlag(UnipictureAvocFlag.PictureAVOC_ENABLE);
            }
        }

        /// <summary>
        /// Tears down the HPS-scaler object in the same order as DestroyUnipictureInstance and
        /// clears the field so SetSubscalerRes can build it again.
        /// </summary>
        public void UnSetSubscalerRes()
        {
            if (unipictureSubInstance != null)
            {
                ArtLog.E(" UnSet Sub Scaler Resource ");
                unipictureSubInstance.DestroyPicturHandle();
                unipictureSubInstance.DestroyDisplay();
                unipictureSubInstance.Dispose();
                unipictureSubInstance = null;
            }
        }

        /// <summary>
        /// Releases only the current picture and keeps the object and display for reuse. Any
        /// exception, including one from a null main object, is logged at info level and swallowed.
        /// </summary>
        private void DestroyUnipictureHandle()
        {
            ArtLog.E("Destroy handle");
            try
            {
                // Not necessary to lock because [DestroyUnipictureHandle] function is only called by inside of other function that acquires [locking]
                lock (uniLock)
                {
                    unipictureInstance.DestroyPicturHandle();
                }
            }
            catch (Exception e)
            {
                ArtLog.I(e.ToString());
            }
        }

        /// <summary>
        /// Applies ratio to the main object with a zero-sized rectangle under uniLock; exceptions,
        /// including one from a missing main object, are logged and swallowed.
        /// </summary>
        private void ProcessZoom(float ratio)
        {
            ArtLog.E($"Zoom ratio : {ratio}");
            try
            {
                lock (uniLock)
                {
                    UnipictureZoomRect zoomRect = new UnipictureZoomRect { X = 0, Y = 0, Width = 0, Height = 0 };
                    unipictureInstance.Zoom(zoomRect, ratio);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }
    }
}
