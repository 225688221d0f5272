/*
 * Builds the view tree for the GL visualisation: a FluxView on the window's default layer that
 * contains a GLSurfaceView driven by a GLRenderer. The starting orientation comes from
 * DisplayRotator if supported, otherwise from AutoRotationSensor, otherwise it is Landscape, and
 * that orientation decides whether the surface is 1920×1080 or 1080×1920. The public Update*
 * methods forward audio data to the current renderer through null-conditional calls, and the
 * renderer holds it until its next frame. Rotation reaches the renderer through three paths: the
 * rotate-panel key starts a native rotation, DisplayRotator angle events are forwarded as degrees,
 * and SwapRendererByRotation turns the surface relative to its initial orientation. InitGLViewer
 * must run first, since it creates the fields the other methods use.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Sensor;
using Tizen.TV.FLUX;
using Tizen.TV.System.DisplayRotator;

namespace Com.Quavilor.TV.SoundWallApp
{
    public class GLViewer
    {
        private FluxView fluxView;
        private GLRenderer glRenderer;
        private GLSurfaceView glSurfaceView;

        private DisplayRotator displayRotator;
        /// <summary>
        /// initGLViewState is the orientation the current surface was built in, and
        /// SwapRendererByRotation measures rotation against it. nowRotate is the current
        /// orientation, which the key handler uses to choose the opposite one.
        /// </summary>
        private RotateInfo initGLViewState;
        private RotateInfo nowRotate;

        /// <summary>
        /// Base pixel size. Landscape uses it as width × height, and portrait swaps the two.
        /// </summary>
        private const uint fluxViewWidth = 1920;
        private const uint fluxViewHeight = 1080;

        /// <summary>
        /// When true, the next value of that kind is logged, after which the flag turns off.
        /// UpdateTrackChange turns both back on.
        /// </summary>
        private bool isPrintingSoundClass = true;
        private bool isPrintingBandInfo = true;

        /// <summary>
        /// When true, every value of that kind is logged, not only the first after a track change.
        /// </summary>
        private bool togglePrintSoundClass = false;
        private bool togglePrintBandInfo = false;

        private EventHandler<DisplayRotatorDataUpdatedEventArgs> displayRotatorHandler;

        public void InitGLViewer()
        {
            Logger.Debug();
            Window.Instance.BackgroundColor = Color.Transparent;

            // Both dimensions use fluxViewWidth, giving a 1920×1920 square that fits either a
            // 1920×1080 or a 1080×1920 surface.
            fluxView = new FluxView
            {
                Size2D = new Size2D((int)fluxViewWidth, (int)fluxViewWidth),
                Position2D = new Position2D(0, 0),
                BackgroundColor = new Color(0.0f, 0.0f, 0.0588235296f, 1.0f),
                Focusable = true
            };

            Window.Instance.GetDefaultLayer().Add(fluxView);

            // Must come before the surface is created: it sets initGLViewState, which picks the
            // size, and nowRotate, which the renderer receives. If the orientation resolves to
            // ERROR, neither branch runs and no surface or renderer exists, so every
            // null-conditional forwarder does nothing.
            InitViewOrientation();

            if(initGLViewState == RotateInfo.Landscape)
            {
                CreateNewRendererAndView(fluxViewWidth, fluxViewHeight);
            }
            else if(initGLViewState == RotateInfo.Portrait)
            {
                CreateNewRendererAndView(fluxViewHeight, fluxViewWidth);
            }

            Window.Instance.KeyEvent += new EventHandler<Window.KeyEventArgs>(Instance_KeyEvent);
        }

        private void InitViewOrientation()
        {
            displayRotator = new DisplayRotator();
            initGLViewState = GetDisplayOrientation();
            nowRotate = initGLViewState;
        }

        /// <summary>
        /// Tries three sources in order. In the DisplayRotator path, the orientation's enum name is
        /// matched as text and, if neither word appears, Status is used instead; ERROR can still be
        /// returned when Status is neither Landscape nor Portrait.
        /// </summary>
        private RotateInfo GetDisplayOrientation()
        {
            if (DisplayRotator.IsSupported)
            {
                var infoStatus = ConvertRotateState(displayRotator.Orientation.ToString());
                Logger.Error("This device is initialized by DisplayRotator and status:" + infoStatus.ToString());
                if (infoStatus == RotateInfo.ERROR)
                {
                    var state = displayRotator.Status;
                    Logger.Fatal("rotation status:" + state);
                    if (state == DisplayRotatorStatus.Landscape)
                    {
                        infoStatus = RotateInfo.Landscape;
                    }
                    else if (state == DisplayRotatorStatus.Portrait)
                    {
                        infoStatus = RotateInfo.Portrait;
                    }
                }

                // Reads the glRenderer field when the event fires, so angles go to whichever
                // renderer is current at that moment, and are dropped while none exists.
                displayRotatorHandler = (sender, e) =>
                {
                    Logger.Debug($"Status: {e.Status} Orientation: {e.Orientation} Angle: {e.Angle}");
                    glRenderer?.CallUpdateRotationDegree(e.Angle);
                };
                displayRotator.DataUpdated += displayRotatorHandler;
                return infoStatus;
            }
            else if (AutoRotationSensor.IsSupported)
            {
                // The sensor is started, read once and disposed at once. Only Degree_270 counts as
                // portrait; every other reading, including Degree_90, gives Landscape.
                var autoRotation = new AutoRotationSensor(0);
                autoRotation.Start();
                var state = autoRotation.Rotation;
                Logger.Error("This device is initialized by AutoRotationSensor and status:" + state.ToString());
                autoRotation.Dispose();
                if (state == AutoRotationState.Degree_270)
                {
                    return RotateInfo.Portrait;
                }
                else
                {
                    return RotateInfo.Landscape;
                }
            }
            else
            {
                Logger.Error("The orientation of this device is Landscape");
                return RotateInfo.Landscape;
            }
        }

        /// <summary>
        /// The surface sits at the origin with a top-left pivot and renders continuously. The
        /// renderer receives nowRotate, so it must already be set.
        /// </summary>
        private void CreateNewRendererAndView(uint width, uint height)
        {
            glSurfaceView = new GLSurfaceView(width,height)
            {
                UnitPosition = new UnitPosition(0, 0),
                PivotPoint = PivotPoint.TopLeft,
                RenderingMode = GLSurfaceView.RenderMode.Continual
            };

            glRenderer = new GLRenderer(nowRotate);
            glSurfaceView.SetRenderer(glRenderer);
            fluxView.Add(glSurfaceView);
        }

        /// <summary>
        /// Converts degrees to radians; for example 90 gives 90 × π / 180 ≈ 1.5708.
        /// </summary>
        private float GetRadian(float degrees)
        {
            return (degrees * (float)Math.PI) / 180;
        }

        /// <summary>
        /// Substring match on the orientation's text. Portrait is checked first, so a name
        /// containing both words maps to Portrait.
        /// </summary>
        private RotateInfo ConvertRotateState(string orientation)
        {
            if (orientation.Contains("Portrait"))
            {
                return RotateInfo.Portrait;
            }
            else if (orientation.Contains("Landscape"))
            {
                return RotateInfo.Landscape;
            }
            else
            {
                return RotateInfo.ERROR;
            }
        }

        /// <summary>
        /// When the target equals the initial orientation, the surface returns to no rotation at
        /// the origin. Otherwise it turns about its top-left pivot, 90° if it started in portrait
        /// or 270° if it started in landscape, and is offset by fluxViewWidth, converted from
        /// pixels to units, along x or y respectively. Example: a surface built in Portrait and
        /// asked for Landscape gets 90° and position (PixelToUnit(1920), 0).
        /// </summary>
        public void SwapRendererByRotation(RotateInfo rotate)
        {
            Logger.Fatal("Origentation:" + rotate.ToString());

            float angle;
            if (initGLViewState == rotate)
            {
                angle = 0;
                glSurfaceView.UnitPosition = new UnitPosition(0, 0);
                glSurfaceView.Orientation = new Rotation( new Radian(GetRadian(angle)), new Vector3(0.0f, 0.0f, 1.0f));
            }
            else if (initGLViewState != rotate)
            {
                if (initGLViewState == RotateInfo.Portrait)
                {
                    angle = 90;
                    glSurfaceView.Orientation = new Rotation(new Radian(GetRadian(angle)), new Vector3(0.0f, 0.0f, 1.0f));
                    glSurfaceView.UnitPosition = new UnitPosition(DisplayMetrics.Instance.PixelToUnit((int)fluxViewWidth), 0);
                }
                else
                {
                    angle = 270;
                    glSurfaceView.Orientation = new Rotation(new Radian(GetRadian(angle)), new Vector3(0.0f, 0.0f, 1.0f));
                    glSurfaceView.UnitPosition = new UnitPosition(0, DisplayMetrics.Instance.PixelToUnit((int)fluxViewWidth));
                }
            }
            nowRotate = rotate;
        }
        /// <summary>
        /// Replaces the surface and renderer with new ones of the given size. Orientation is read
        /// again and initGLViewState is reset to it, so later SwapRendererByRotation calls measure
        /// from the new surface. UpdateRotateInfo then marks the rotation as pending on the new
        /// renderer. Exceptions are logged at debug level and not rethrown.
        /// </summary>
        public void CreateSurfaceView(uint width, uint height)
        {
            Logger.Error("CreateSurfaceView");
            try
            {
                if (glSurfaceView != null)
                {
                    fluxView.Remove(glSurfaceView);
                    // Switching to WhenDirty before Dispose stops the continual redraw loop that
                    // would otherwise keep driving the old renderer.
                    glSurfaceView.RenderingMode = GLSurfaceView.RenderMode.WhenDirty;
                    glSurfaceView.Dispose();
                }

                glSurfaceView = new GLSurfaceView(width, height)
                {
                    UnitPosition = new UnitPosition(0, 0),
                    PivotPoint = PivotPoint.TopLeft,
                    RenderingMode = GLSurfaceView.RenderMode.Continual
                };
                // Calling GetDisplayOrientation again also subscribes another DataUpdated handler
                // when DisplayRotator is supported.
                nowRotate = GetDisplayOrientation();
                initGLViewState = nowRotate;
                glRenderer = new GLRenderer(nowRotate);
                glSurfaceView.SetRenderer(glRenderer);
                UpdateRotateInfo(nowRotate);
                fluxView.Add(glSurfaceView);
            }
            catch (Exception e)
            {
                Logger.Debug(e.ToString());
            }
        }

        /// <summary>
        /// Acts only on key-down. The rotate-panel key asks for the orientation opposite nowRotate,
        /// but nowRotate itself changes only in SwapRendererByRotation or CreateSurfaceView, so two
        /// presses before either runs request the same target twice.
        /// </summary>
        private void Instance_KeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                var KeyName = e.Key.KeyPressedName;
                Logger.Debug(KeyName);
                if (KeyName == "XF86KeyRotatePanel")
                {
                    if(nowRotate == RotateInfo.Landscape)
                    {
                        StartRotatingDevice(RotateInfo.Portrait);
                    }
                    else
                    {
                        StartRotatingDevice(RotateInfo.Landscape);
                    }
                }
            }
        }

        public void StartRotatingDevice(RotateInfo toRotation)
        {
            Logger.Fatal("To Rotation" + toRotation.ToString());
            glRenderer?.CallStartRotatingDevice(toRotation);
        }

        /// <summary>
        /// Each view is unparented before it is disposed, and the fields are nulled so the
        /// null-conditional forwarders do nothing afterwards.
        /// </summary>
        public void Dispose()
        {
            Logger.Fatal("");
            if (glSurfaceView != null)
            {
                glSurfaceView.Unparent();
                glSurfaceView.Dispose();
                glSurfaceView = null;
            }
            if(glRenderer != null)
            {
                glRenderer = null;
            }

            if (fluxView != null)
            {
                fluxView.Unparent();
                fluxView.Dispose();
                fluxView = null;
            }
            
            if (displayRotator != null)
            {
                displayRotator = null;
            }
        }

        /// <summary>
        /// The pointer is read right away, so the native band buffer must stay valid during this
        /// call.
        /// </summary>
        public void UpdateBandsInfo(MsgController.BandsInfoPtr bandsInfoPtr)
        {
            // Logs only the first band value. This copy reads 16 floats, and SetBandInfo reads
            // them again from the same pointer.
            if (isPrintingBandInfo || togglePrintBandInfo)
            {
                var bands = new float[16];
                Marshal.Copy(bandsInfoPtr.bands, bands, 0, bands.Length);
                Logger.Fatal("Got BandInfo[0]: " + bands[0].ToString());
                isPrintingBandInfo = false;
            }

            glRenderer?.SetBandInfo(bandsInfoPtr);
        }

        public void UpdateBeatsInfo(MsgController.BeatsInfo beatsInfo)
        {
            glRenderer?.SetBeatsInfo(ref beatsInfo);
        }

        public void UpdateSound3DInfo(SpeakerInfo speakerInfo)
        {
            glRenderer?.CallUpdateSound3DInfo(speakerInfo);
        }

        /// <summary>
        /// Logs the first sound class after a track change, or every one while
        /// togglePrintSoundClass is true.
        /// </summary>
        public void UpdateSoundClass(SoundClass soundClass)
        {
            if (isPrintingSoundClass || togglePrintSoundClass)
            {
                Logger.Fatal(soundClass.ToString());
                isPrintingSoundClass = false;
            }
            glRenderer?.CallUpdateSoundClass(soundClass);
        }

        public void UpdateRotateInfo(RotateInfo rotateInfo)
        {
            Logger.Fatal(rotateInfo.ToString());
            glRenderer?.CallUpdateRotateInfo(rotateInfo);
        }

        /// <summary>
        /// Re-arms both one-shot log flags, so the first band set and sound class of the new track
        /// are logged.
        /// </summary>
        public void UpdateTrackChange()
        {
            Logger.Fatal("");
            glRenderer?.CallUpdateTrackChange();

            isPrintingSoundClass = true;
            isPrintingBandInfo = true;
        }

        /// <summary>
        /// With WhenDirty, no per-frame Draw runs, so updates sent while paused stay pending in the
        /// renderer. The first frame after OnResumeView flushes them, carrying only the last value
        /// of each kind.
        /// </summary>
        public void OnPauseView()
        {
            Logger.Fatal("");
            glSurfaceView.RenderingMode = GLSurfaceView.RenderMode.WhenDirty;
        }

        public void OnResumeView()
        {
            Logger.Fatal("");
            glSurfaceView.RenderingMode = GLSurfaceView.RenderMode.Continual;
        }
    }
}
