/*
 * Shows a guide for a rotating wheel near the bottom of the screen, in its own window layer: a
 * panel with a wheel image, a direction arrow and a previous/next label. The single shared
 * instance builds the views on first show and fades them in over 500 ms. A one-second timer then
 * starts a looping animation that swings the arrow and turns the wheel, switching between
 * clockwise and counter-clockwise each time the animation finishes. A five-second timer, restarted
 * whenever the one-second timer fires and on repeated show calls, tears everything down when it
 * expires. Hide and destroy stop both timers, dispose the animations and rotation values, and
 * remove the layer; arkBg being null marks that the views must be rebuilt.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using TextResources;

namespace Tizen.TV.Service.MyContents
{
    internal class MPArkWheelView
    {
        /// <summary>
        /// Created when the class is first used; Instance always returns this same object, so every
        /// caller shares all the view state below.
        /// </summary>
        private static MPArkWheelView arkWheelInstance = new MPArkWheelView();

        public static MPArkWheelView Instance
        {
            get
            {
                return arkWheelInstance;
            }
        }

        /// <summary>
        /// Own layer, created in AddArkWheelToLayer and removed in RemoveArkDirFromLayer.
        /// </summary>
        private Layer layer = null;

        /// <summary>
        /// Root view; non-null means the guide is currently built. createArkWheel and
        /// UpdateArkWheelDirection test it to decide whether to build, and RemoveArkDirFromLayer
        /// sets it back to null.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout arkBg = null;
        private Tizen.TV.FLUX.Component.Layout dispArea = null;
        private Tizen.TV.FLUX.Component.Layout imageBg = null;
        private Tizen.TV.FLUX.Component.Layout textBg = null;
        private ImageBox arkCircleImage = null;
        private TextBox arkText = null;
        private ImageBox wheelDir = null;

        /// <summary>
        /// Direction the next wheelAnim_Finished call plays. It is flipped after each cycle, so
        /// true gives clockwise, then counter-clockwise, and so on; DestroyView resets it to true.
        /// </summary>
        private bool clockWise = true;
        private Tizen.TV.FLUX.FluxAnimation wheelAnim = null;
        private Tizen.TV.FLUX.FluxAnimation showAnim = null;
        /// <summary>
        /// Start and end poses around the Z axis: the arrow swings between -30 and +30 degrees and
        /// the wheel between 0 and -180 degrees. destroyAnimation disposes these and sets them to
        /// null, and initAnimParms rebuilds them.
        /// </summary>
        private Rotation wheelDirCW = new Rotation(new Radian(new Degree(+30.0f)), PositionAxis.Z);
        private Rotation circleCW = new Rotation(new Radian(new Degree(-180.0f)), PositionAxis.Z);
        private Rotation wheelDirCCW = new Rotation(new Radian(new Degree(-30.0f)), PositionAxis.Z);
        private Rotation circleCCW = new Rotation(new Radian(new Degree(+0.0f)), PositionAxis.Z);
        private AlphaFunction wheelDirAlp = new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2);

        /// <summary>
        /// Same result as createArkWheel: builds and fades in the guide, or only restarts the
        /// five-second hide timer when the guide is already shown.
        /// </summary>
        public void ShowView(string dir)
        {
            MCLogger.E("show ark wheel");
            createArkWheel(dir);
        }

        /// <summary>
        /// Picks the wheel image when the views are built: true uses the normal image, false the
        /// dimmed one. DestroyView sets it back to true.
        /// </summary>
        public bool InitState = true;

        public int count = 0;

        public MPArkWheelView()
        {
            MCLogger.E("ark wheel construct");
        }

        /// <summary>
        /// One-shot delay before the wheel animation starts; playAnimation runs on its tick. Only
        /// one exists at a time because StartTimer stops the previous one.
        /// </summary>
        Timer timer;

        /// <summary>
        /// Recreates any rotation or easing value that destroyAnimation disposed and nulled, so a
        /// guide rebuilt after hiding has valid values; values still present are kept.
        /// </summary>
        public void initAnimParms()
        {
            MCLogger.E("");
            if (null == wheelDirCW)
            {
                wheelDirCW = new Rotation(new Radian(new Degree(+30.0f)), PositionAxis.Z);
            }
            if (null == circleCW)
            {
                circleCW = new Rotation(new Radian(new Degree(-180.0f)), PositionAxis.Z);
            }
            if (null == wheelDirAlp)
            {
                wheelDirAlp = new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2);
            }
            if (null == wheelDirCCW)
            {
                wheelDirCCW = new Rotation(new Radian(new Degree(-30.0f)), PositionAxis.Z);
            }
            if (null == circleCCW)
            {
                circleCCW = new Rotation(new Radian(new Degree(+0.0f)), PositionAxis.Z);
            }

            MCLogger.E("end");
        }

        public void createArkWheel(string dir)
        {
            MCLogger.E("create ark wheel");
            // Already shown: only push back the automatic hide by restarting the five-second
            // timer, without rebuilding or replaying the fade-in.
            if (null != arkBg)
            {
                StartFiveSecTimer();
                MCLogger.E(" ark bg exist, return!");
                return;
            }
            initAnimParms();

            // Full-screen container aligned to the bottom, so the guide panel sits near the lower
            // edge of the screen.
            arkBg = new Tizen.TV.FLUX.Component.Layout();
            arkBg.Name = "ark_wheel_bg";
            arkBg.UnitSizeWidth = MCOSDDefines.Multi_SCREEN_W;
            arkBg.UnitSizeHeight = MCOSDDefines.Multi_SCREEN_H;
            arkBg.LayoutParam.Padding.Bottom = 4;
            arkBg.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.BOTTOM;
            arkBg.RaiseToTop();
            // Must follow the creation of arkBg, because AddArkWheelToLayer adds arkBg to the new
            // layer.
            AddArkWheelToLayer();

            dispArea = new Tizen.TV.FLUX.Component.Layout();
            dispArea.Name = "displayBg";
            dispArea.UnitSizeWidth = MCOSDDefines.ARK_BG_WIDTH;
            dispArea.UnitSizeHeight = MCOSDDefines.ARK_BG_HEIGHT;
            dispArea.LayoutParam.ItemGap = 0;
            dispArea.LayoutParam.Padding.Top = 1;
            dispArea.LayoutParam.Padding.Bottom = 3;
            // Starts fully transparent; showAnim fades it and the three inner views to opacity 1.
            dispArea.Opacity = 0;
            dispArea.BackgroundImage = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_arkdial_keyguide_bg.svg";
            arkBg.Add(dispArea);
            arkBg.UpdateLayout();

            imageBg = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.HORIZONTAL);
            imageBg.Name = "imageBg";
            imageBg.UnitSizeWidth = MCOSDDefines.ARK_BG_WIDTH;
            imageBg.UnitSizeHeight = MCOSDDefines.ARK_IMAGE_BG_HEIGHT;
            imageBg.LayoutParam.Padding.Top = MCOSDDefines.ARK_IMAGE_BG_PADING_TOP;
            imageBg.LayoutParam.Padding.Bottom = MCOSDDefines.ARK_IMAGE_BG_PADING_TOP;
            imageBg.LayoutParam.Padding.Left = MCOSDDefines.ARK_IMAGE_BG_PADING_LEFT;
            imageBg.LayoutParam.Padding.Right = MCOSDDefines.ARK_IMAGE_BG_PADING_LEFT;
            imageBg.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            imageBg.LayoutParam.ItemGap = 0;
            dispArea.Add(imageBg);

            textBg = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.VERTICAL);
            textBg.Name = "textBg";
            textBg.UnitSizeWidth = MCOSDDefines.ARK_BG_WIDTH;
            textBg.UnitSizeHeight = MCOSDDefines.ARK_TEXT_HEIGHT;
            textBg.LayoutParam.Padding.Left = 3;
            textBg.LayoutParam.Padding.Right = 3;
            textBg.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            textBg.LayoutParam.ItemGap = 0;
            dispArea.Add(textBg);

            arkCircleImage = new ImageBox() { Name = "arkBgImage" };
            arkCircleImage.UnitSize = new UnitSize(MCOSDDefines.ARK_IMAGE_HEIGHT, MCOSDDefines.ARK_IMAGE_HEIGHT);
            arkCircleImage.Opacity = 0;
            if (InitState == true)
            {
                arkCircleImage.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_n.png";
            }
            else
            {
                arkCircleImage.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_dim.png";
            }
            // Starts at 0 degrees, the pose the first clockwise cycle begins from.
            arkCircleImage.Orientation = circleCCW;
            imageBg.Add(arkCircleImage);

            arkText = new TextBox("C_TextBoxSingleLine_01") { Name = "displayText", PointSize = 28, Text = TextResources.TextResources.Resources.COM_SID_PREVIOUS + "/" + TextResources.TextResources.Resources.COM_SID_NEXT };
            arkText.Opacity = 0;
            arkText.UnitSizeWidth = MCOSDDefines.ARK_TEXT_WIDTH;
            arkText.UnitSizeHeight = MCOSDDefines.ARK_TEXT_HEIGHT;
            arkText.HorizontalAlign = HorizontalAlignment.Center;
            arkText.VerticalAlign = VerticalAlignment.Center;
            textBg.Add(arkText);

            wheelDir = new ImageBox() { Name = "wheelDirection" };
            wheelDir.UnitSize = new UnitSize(MCOSDDefines.ARK_IMAGE_HEIGHT, MCOSDDefines.ARK_IMAGE_HEIGHT);
            wheelDir.Opacity = 0.0f;
            wheelDir.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_rotateguide_right.png";
            // Child of the wheel image, starting at -30 degrees with the right-pointing image,
            // which matches the pose and image the first clockwise cycle sets.
            wheelDir.Orientation = wheelDirCCW;
            arkCircleImage.Add(wheelDir);
            arkBg.UpdateLayout();
            
            // Fades the panel, wheel, arrow and label in over 500 ms; showAnim_Finished then
            // disposes it and starts the one-second timer that kicks off the wheel animation.
            if (null == showAnim)
            {
                showAnim = new FluxAnimation(500);
                showAnim.Finished += showAnim_Finished;
                showAnim.Stop();
                showAnim.Clear();
                showAnim.AnimateTo(dispArea, "Opacity", 1.0f, 0, 500, new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2));
                showAnim.AnimateTo(arkCircleImage, "Opacity", 1.0f, 0, 500, new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2));
                showAnim.AnimateTo(wheelDir, "Opacity", 1.0f, 0, 500, new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2));
                showAnim.AnimateTo(arkText, "Opacity", 1.0f, 0, 500, new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2));
                showAnim.Play();
            }
        }

        /// <summary>
        /// Each call makes a new layer on the main window and raises it to the top, so the guide
        /// draws above the other layers.
        /// </summary>
        private void AddArkWheelToLayer()
        {
            layer = new Layer();
            Tizen.NUI.Window.Instance.AddLayer(layer);
            layer.Add(arkBg);
            layer.RaiseToTop();
            MCLogger.E("add ark bg to layer");
        }

        /// <summary>
        /// Releases the finished fade-in, and the null lets destroyAnimation skip it; then
        /// schedules the first wheel cycle one second later.
        /// </summary>
        void showAnim_Finished(object sender, EventArgs e)
        {
            MCLogger.E("");
            showAnim.Stop();
            showAnim.Finished -= showAnim_Finished;
            showAnim.Dispose();
            showAnim = null;
            StartTimer();
        }

        /// <summary>
        /// Starts one 2000 ms cycle and is also the Finished handler, so each completed cycle at
        /// once starts the next in the other direction. playAnimation also calls it directly with
        /// null arguments to start the first cycle. Stop and Clear drop the previous cycle's
        /// animators before new ones are added.
        /// </summary>
        void wheelAnim_Finished(object sender, EventArgs e)
        {
            MCLogger.E(string.Format("clockWise = [{0}]", clockWise));
            wheelAnim.Stop();
            wheelAnim.Clear();
            try
            {
                // Clockwise: reset the arrow to -30 and the wheel to 0 and show the right-pointing
                // arrow at full opacity. Then swing the arrow to +30 over the first 1000 ms while
                // it fades out over 666 ms, and turn the wheel to -180 over two seconds.
                if (clockWise == true)
                {
                    MCLogger.E("CW");
                    wheelDir.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_rotateguide_right.png";
                    wheelDir.Orientation = wheelDirCCW;
                    arkCircleImage.Orientation = circleCCW;
                    wheelDir.Opacity = 1.0f;
                    wheelAnim.AnimateTo(wheelDir, "Orientation", wheelDirCW, 0, 1000, wheelDirAlp);
                    wheelAnim.AnimateTo(wheelDir, "Opacity", 0.0f, 0, 666, wheelDirAlp);
                    wheelAnim.AnimateTo(arkCircleImage, "Orientation", circleCW, 0, 2000, wheelDirAlp);
                    wheelAnim.Play();
                    // Flipped so the next Finished event plays the opposite direction.
                    clockWise = false;
                }
                else
                {
                    // Counter-clockwise: start from the clockwise end poses (+30 and -180) and
                    // show the left-pointing arrow. Fade it in over the first 333 ms and out again
                    // from 333 ms, while the arrow and wheel turn back to -30 and 0 over two
                    // seconds.
                    MCLogger.E("C-CW");
                    wheelDir.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_rotateguide_left.png";
                    wheelDir.Orientation = wheelDirCW;
                    arkCircleImage.Orientation = circleCW;
                    wheelDir.Opacity = 0.0f;
                    wheelAnim.AnimateTo(wheelDir, "Opacity", 1.0f, 0, 333, wheelDirAlp);
                    wheelAnim.AnimateTo(wheelDir, "Opacity", 0.0f, 333, 666, wheelDirAlp);
                    wheelAnim.AnimateTo(wheelDir, "Orientation", wheelDirCCW, 0, 2000, wheelDirAlp);
                    wheelAnim.AnimateTo(arkCircleImage, "Orientation", circleCCW, 0, 2000, wheelDirAlp);
                    wheelAnim.Play();
                    clockWise = true;
                }
            }
            catch (Exception ee)
            {
                // Errors are only logged; if one occurs before Play, no new cycle is started and
                // the loop stops.
                MCLogger.E("wheel animation error : [" + ee.ToString() + "]");
            }
        }

        /// <summary>
        /// Builds the guide if it is absent. Otherwise it restarts the one-second timer and swaps
        /// the arrow image when it points the other way from the given direction.
        /// </summary>
        public void UpdateArkWheelDirection(string dir)
        {
            MCLogger.E(string.Format("dir = [{0}], InitState = [{1}]", dir, InitState));
            // Null or empty input changes nothing, not even the timers.
            if (string.IsNullOrEmpty(dir))
            {
                return;
            }
            if (null == arkBg)
            {
                MCLogger.E("... ark bg not exist, create new one");
                createArkWheel(dir);
            }
            else
            {
                // Pushes the next playAnimation tick back to one second after this call, so
                // repeated calls keep postponing the restart of the wheel cycle.
                StartTimer();
                if (null != arkCircleImage)
                {
                    if (InitState == true)
                    {
                        arkCircleImage.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_n.png";
                    }
                    else
                    {
                        arkCircleImage.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_n.png";
                    }
                }
                MCLogger.E("... ark bg exist, check if update image");
                if (null != wheelDir)
                {
                    // Swap only when the arrow currently points the other way. The check compares
                    // full resource paths, so any other dir value leaves the image as it is.
                    if (dir.Equals("left") && wheelDir.ResourceUrl.Equals(MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_rotateguide_right.png"))
                    {
                        wheelDir.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_rotateguide_left.png";
                    }
                    else if (dir.Equals("right") && wheelDir.ResourceUrl.Equals(MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_rotateguide_left.png"))
                    {
                        wheelDir.ResourceUrl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/img_wheel_rotateguide_right.png";
                    }
                }
            }
            // Relays out after any image change; skipped when no root view exists.
            arkBg?.UpdateLayout();
            MCLogger.E("update wheel direction end");
        }

        /// <summary>
        /// Stops both timers and animations and removes the views. Unlike DestroyView, it keeps
        /// count, InitState and clockWise, so a later show continues with the same next direction
        /// and wheel image choice.
        /// </summary>
        public void HideView()
        {
            MCLogger.E("");
            StopTimer();
            StopFiveSecTimer();
            destroyAnimation();
            // After a first removal arkBg is null, so a repeated call only stops timers that are
            // already stopped.
            if(null!=arkBg && null!=layer)
            {
                RemoveArkDirFromLayer();
            }
        }

        /// <summary>
        /// Full reset, also run when the five-second timer fires: clears count, returns InitState
        /// and clockWise to their defaults, then tears down like HideView.
        /// </summary>
        public void DestroyView()
        {
            MCLogger.E("");
            count = 0;
            InitState = true;
            clockWise = true;
            StopTimer();
            StopFiveSecTimer();
            destroyAnimation();
            if(null!=arkBg && null!=layer)
            {
                RemoveArkDirFromLayer();
            }
        }

        /// <summary>
        /// Replaces any pending one-second timer, so only the latest call's tick reaches
        /// playAnimation.
        /// </summary>
        private void StartTimer()
        {
            MCLogger.E("");
            StopTimer();
            timer = new Timer(1000);
            timer.Tick += playAnimation;
            timer.Start();
        }

        /// <summary>
        /// Unsubscribing before disposing keeps a stopped timer from calling playAnimation. timer
        /// is null afterwards, so a second call does nothing.
        /// </summary>
        private void StopTimer()
        {
            MCLogger.E("");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= playAnimation;
                timer.Dispose();
                timer = null;
            }
        }

        Timer fiveSecTimer;

        /// <summary>
        /// Five-second countdown to DestroyView; each call restarts the full five seconds.
        /// </summary>
        private void StartFiveSecTimer()
        {
            MCLogger.E("");
            StopFiveSecTimer();
            fiveSecTimer = new Timer(5000);
            fiveSecTimer.Tick += hideArkWheel;
            fiveSecTimer.Start();
        }

        private void StopFiveSecTimer()
        {
            MCLogger.E("");
            if (null != fiveSecTimer)
            {
                fiveSecTimer.Stop();
                fiveSecTimer.Tick -= hideArkWheel;
                fiveSecTimer.Dispose();
                fiveSecTimer = null;
            }
        }

        /// <summary>
        /// DestroyView stops and disposes this timer before the return, so it does not tick again.
        /// </summary>
        private bool hideArkWheel(object source, EventArgs e)
        {
            MCLogger.E("");
            DestroyView();
            return true;
        }

        private void destroyAnimation()
        {
            MCLogger.E("");
            // A pending fade-in is always stopped first. When no wheel animation exists yet, this
            // then returns early and the rotation values are left as they are. This covers hiding
            // during the fade-in or before the first timer tick.
            if (null != showAnim)
            {
                showAnim.Stop();
                showAnim.Finished -= showAnim_Finished;
                showAnim.Dispose();
                showAnim = null;
            }
            if (null == wheelAnim)
            {
                return;
            }
            wheelAnim.Stop();
            wheelAnim.Finished -= wheelAnim_Finished;
            // The rotation and easing objects go with the animation and are nulled; initAnimParms
            // recreates them on the next build.
            wheelDirCW.Dispose();
            wheelDirCW = null;
            circleCW.Dispose();
            circleCW = null;
            wheelDirAlp.Dispose();
            wheelDirAlp = null;
            wheelDirCCW.Dispose();
            wheelDirCCW = null;
            circleCCW.Dispose();
            circleCCW = null;
            wheelAnim.Dispose();
            wheelAnim = null;
        }

        /// <summary>
        /// Tick handler of the one-second timer. It stops that timer so it fires once, creates the
        /// 2000 ms wheel animation and hooks its Finished event on first use, starts a cycle
        /// directly, and starts the five-second hide countdown.
        /// </summary>
        private bool playAnimation(object source, EventArgs e)
        {
            MCLogger.E("");
            StopTimer();
            if (null == wheelAnim)
            {
                wheelAnim = new FluxAnimation(2000);
                wheelAnim.Finished += wheelAnim_Finished;
            }
            wheelAnim_Finished(null, null);
            StartFiveSecTimer();
            return true;
        }

        /// <summary>
        /// Disposes children before their parents, from the arrow up to the root, then removes the
        /// layer. Nulling arkBg is what lets createArkWheel build the views anew.
        /// </summary>
        private void RemoveArkDirFromLayer()
        {
            MCLogger.E("");
            MCUtility.GetInstance().ComponentDispose(wheelDir);
            MCUtility.GetInstance().ComponentDispose(arkText);
            MCUtility.GetInstance().ComponentDispose(arkCircleImage);
            MCUtility.GetInstance().ComponentDispose(textBg);
            MCUtility.GetInstance().ComponentDispose(imageBg);
            MCUtility.GetInstance().ComponentDispose(dispArea);
            MCUtility.GetInstance().ComponentDispose(arkBg);
            Tizen.NUI.Window.Instance.RemoveLayer(layer);
            arkBg = null;
        }
    }
}
