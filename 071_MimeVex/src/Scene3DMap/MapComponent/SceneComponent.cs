/*
 * Creates the views placed on the 3D map, namely models, Lottie device icons, 2D and 3D focus
 * effects, room labels and device name labels, and plays the animation segment that matches a
 * device's state. Sizes and depths come from GUIProperty and PositionZProperty, many of them
 * scaled by the cell size. The class keeps no instance state, and the two static colours are its
 * only shared data, so one instance can build any number of views.
 */
using System.Collections.Generic;

using MimeVex.Utility;
using ZenlaLix.MapData;

using Tizen.NUI;
using Tizen.NUI.Scene3D;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

using ZenlaLix.Enum.Things;

using Constant = Tizen.TV.FLUX.Component.Constant;

using ZenlaLix.Common;

using RendaVan.Common;

namespace MimeVex.Scene3DMap.MapComponent
{
    class SceneComponent
    {
        /// <summary>
        /// The room label colour depends on roomInfo.Border: the first colour is for rooms drawn
        /// with a border, the second for rooms without one.
        /// </summary>
        private static readonly Color RoomNameTextColor = new Color("#8CA5B0");
        private static readonly Color NoBorderRoomNameTextColor = new Color("#274652");

        public SceneComponent()
        {
        }

        /// <summary>
        /// Each call builds a new Model from the URL; nothing is cached, so loading the same URL
        /// twice gives two separate models.
        /// </summary>
        public Model GetModel(string url)
        {
            return new Model(url);
        }

        /// <summary>
        /// The view is 1 by 1 in its parent's units, while DesiredWidth and DesiredHeight set the
        /// 72 by 72 pixel size the animation is rendered at; it is centred on its parent and
        /// restarts from the first frame on each loop.
        /// </summary>
        public LottieAnimationView AddLottieAnimation(string bgPath, string icon2DPath)
        {
            return new LottieAnimationView()
            {
                BackgroundImage = bgPath,
                ResourceUrl = icon2DPath,
                RedrawInScalingDown = true,
                Size = new Size(1, 1),
                DesiredWidth = 72,
                DesiredHeight = 72,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                LoopingMode = LottieAnimationView.LoopingModeType.Restart,
                CornerRadius = new Vector4(0.5f, 0.5f, 0.5f, 0.5f)
            };
        }

        /// <summary>
        /// Width and height are 35 and 37.5 divided by IconSize, which makes them fractions of the
        /// icon: with an IconSize of 50 they would be 0.7 by 0.75. FitWithAspectRatio keeps the
        /// effect's shape inside that box, and the FocusedEffect depth, divided into cell units,
        /// lifts it along Z.
        /// </summary>
        public LottieAnimationView FocusedEffect2D()
        {
            return new LottieAnimationView()
            {
                ResourceUrl = GUIProperty.focusedEffect2D,
                DesiredWidth = GUIProperty.FocusedItemDesiredSize,
                DesiredHeight = GUIProperty.FocusedItemDesiredSize,
                Size = new Size(35f / GUIProperty.IconSize, 37.5f / GUIProperty.IconSize),
                SizeScalePolicy = SizeScalePolicyType.FitWithAspectRatio,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = new Position(0.5f, 0.5f),
                PositionUsesPivotPoint = true,
                PositionZ = PositionZProperty.FocusedEffect / GUIProperty.CellSize
            };
        }

        /// <summary>
        /// Unlike the 2D effect, this one fills a 1 by 1 box and is redrawn when scaled down, with
        /// the same Z offset in cell units.
        /// </summary>
        public LottieAnimationView FocusedEffect3D()
        {
            return new LottieAnimationView()
            {
                ResourceUrl = GUIProperty.focusedEffect3D,
                RedrawInScalingDown = true,
                DesiredWidth = GUIProperty.FocusedItemDesiredSize,
                DesiredHeight = GUIProperty.FocusedItemDesiredSize,
                Size = new Size(1, 1),
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                PositionZ = PositionZProperty.FocusedEffect / GUIProperty.CellSize
            };
        }

        /// <summary>
        /// The label is laid out FontScaleFactor times larger and then scaled down by the same
        /// factor, so its footprint stays LabelSize cells wide by one cell high while the text is
        /// rasterised at the larger size. With CellSize 10, LabelSize 3 and a factor of 4, it is
        /// laid out at 120 by 40 and appears as 30 by 10.
        /// </summary>
        public TextLabel AddRoomName(RoomAdditionalProperties roomInfo)
        {
            Logger.StartTag(Scene3DOption.LogTag);

            // The centroid is measured from the parent's top-left corner (ParentOrigin TopLeft),
            // and the label's centre is placed on it at the RoomName depth.
            float x = roomInfo.Centroid.Item1;
            float y = roomInfo.Centroid.Item2;

            TextLabel roomName = new TextLabel("RoomName")
            {
                Text = roomInfo.Name,
                FontFamily = "QuavilorOneUI_500",
                TextColor = roomInfo.Border ? RoomNameTextColor : NoBorderRoomNameTextColor,
                Size = new Size(GUIProperty.CellSize * roomInfo.LabelSize * GUIProperty.FontScaleFactor, GUIProperty.CellSize * GUIProperty.FontScaleFactor),
                Scale = new Vector3(1 / GUIProperty.FontScaleFactor, 1 / GUIProperty.FontScaleFactor, 1),
                Position = new Position(x * 1, y * 1, PositionZProperty.RoomName),
                PointSize = Constant.T60,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            Logger.InfoTag(Scene3DOption.LogTag, $"Room Name : {roomName.Text ?? "no room name"} / Centroid {roomName.Position[0]}, {roomName.Position[1]}, {roomName.Position[2]}");
            return roomName;
        }

        public TextLabel AddDeviceNameText(string deviceNameText)
        {
            Logger.StartTag(Scene3DOption.LogTag);

            // Width is one cell and height is TextLabelHeight, both multiplied by FontScaleFactor;
            // unlike AddRoomName, no compensating Scale is set here.
            TextLabel text = new TextLabel()
            {
                Text = deviceNameText,
                TextColor = new Color("#3B3026"),
                FontFamily = "QuavilorOneUI_700",
                PointSize = Constant.T24,
                Size = new Size(GUIProperty.CellSize * GUIProperty.FontScaleFactor, GUIProperty.TextLabelHeight * GUIProperty.FontScaleFactor),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            Logger.InfoTag(Scene3DOption.LogTag, "Device Name : " + (text.Text ?? "no device name"));
            return text;
        }

        /// <summary>
        /// Segments are chosen by marker names in the Lottie file and tested in order. A
        /// disconnected device plays disconnect once. An active, running, non-IR device whose file
        /// has a running:end marker loops forever (LoopCount -1). An active but not running device,
        /// or any device whose type is a tag, plays activate once, and all others play inactivate
        /// once. So an active, running IR device skips the running loop and, unless its type is a
        /// tag, plays inactivate.
        /// </summary>
        public void PlayDeviceAnimation(DeviceGeometry deviceGeo, LottieAnimationView lottie)
        {
            if (deviceGeo == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "deviceGeo is null");
                return;
            }
            // A null geometry or a missing resource URL returns before any marker is set, leaving
            // the view's current frame range and playback as they were.
            if (lottie.ResourceUrl.IsNullOrEmpty())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "no IconAnimation ResourceUrl");
                return;
            }

            Logger.InfoTag(Scene3DOption.LogTag, $"2D => {deviceGeo.Name}/{deviceGeo.DeviceId} : CloudStatus=[{deviceGeo.CloudStatus}], ActiveState=[{deviceGeo.ActiveState}], RunningState=[{deviceGeo.RunningState}]");

            if (deviceGeo.CloudStatus.Equals(CloudDeviceStatus.Disconnected))
            {
                lottie.SetMinMaxFrameByMarker("disconnect:start", "disconnect:end");
                lottie.LoopCount = 1;
            }
            else if ((deviceGeo.ActiveState.Equals(ActiveState.Active)) && (deviceGeo.RunningState == true) && (deviceGeo.IsIR == false) && (LottieTool.IsMarkerExist(lottie.ResourceUrl, "running:end")))
            {
                lottie.SetMinMaxFrameByMarker("running:start", "running:end");
                lottie.LoopCount = -1;
            }
            else if ((deviceGeo.ActiveState.Equals(ActiveState.Active) && deviceGeo.RunningState == false) || (CommonUtility.IsDeviceTypeTag(deviceGeo.DeviceType)))
            {
                lottie.SetMinMaxFrameByMarker("activate:start", "activate:end");
                lottie.LoopCount = 1;
            }
            else
            {
                lottie.SetMinMaxFrameByMarker("inactivate:start", "inactivate:end");
                lottie.LoopCount = 1;
            }

            lottie.Play();
        }

        /// <summary>
        /// The 3D icon uses two named clips, on and off; each branch stops the other clip, then
        /// plays its own once without looping, so the two never run together. Disconnected and
        /// inactive devices play off, and both active cases play on, so RunningState does not
        /// change the clip here.
        /// </summary>
        public void PlayDeviceAnimation(DeviceGeometry deviceGeo, Model icon3D)
        {
            if (deviceGeo == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "deviceGeo is null");
                return;
            }
            // A null model, or one with no animations, returns before any clip is looked up by
            // name.
            if (icon3D == null || icon3D.GetAnimationCount() <= 0)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "no IconAnimation in 3D object");
                return;
            }

            Logger.InfoTag(Scene3DOption.LogTag, $"3D => {deviceGeo.Name}/{deviceGeo.DeviceId} : CloudStatus=[{deviceGeo.CloudStatus}], ActiveState=[{deviceGeo.ActiveState}], RunningState=[{deviceGeo.RunningState}]");

            if (deviceGeo.CloudStatus.Equals(CloudDeviceStatus.Disconnected))
            {
                icon3D.GetAnimation("on").Stop();
                icon3D.GetAnimation("off").Looping = false;
                icon3D.GetAnimation("off").Play();
            }
            else if (deviceGeo.ActiveState.Equals(ActiveState.Active) && deviceGeo.RunningState == true)
            {
                icon3D.GetAnimation("off").Stop();
                icon3D.GetAnimation("on").Looping = false;
                icon3D.GetAnimation("on").Play();
            }
            else if ((deviceGeo.ActiveState.Equals(ActiveState.Active) && deviceGeo.RunningState == false) || (CommonUtility.IsDeviceTypeTag(deviceGeo.DeviceType)))
            {
                icon3D.GetAnimation("off").Stop();
                icon3D.GetAnimation("on").Looping = false;
                icon3D.GetAnimation("on").Play();
            }
            else
            {
                icon3D.GetAnimation("on").Stop();
                icon3D.GetAnimation("off").Looping = false;
                icon3D.GetAnimation("off").Play();
            }
        }

        /// <summary>
        /// A clicked item plays the loading_loop segment and an unclicked one plays the on segment;
        /// a null view or a null or empty URL returns without touching the view.
        /// </summary>
        public void PlayFocusEffectAnimation(LottieAnimationView lottie, bool clicked, int? loopCount = null)
        {
            if (lottie?.ResourceUrl?.IsNullOrEmpty() ?? true)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "no FocusEffect Animation ResourceUrl");
                return;
            }

            // Stopping first ends whatever segment was playing before the new marker range is set.
            lottie.Stop();
            if (clicked)
            {
                lottie.SetMinMaxFrameByMarker("loading_loop:start", "loading_loop:end");
            }
            else
            {
                lottie.SetMinMaxFrameByMarker("on:start", "on:end");
            }
            // Without a count the loading loop repeats until stopped and the "on" range plays once.
            lottie.LoopCount = loopCount ?? (clicked ? -1 : 1);
            lottie.Play();
        }

        /// <summary>
        /// Every view in the dictionary is stopped; the keys are not used and the entries remain in
        /// the dictionary, so the views can be played again later.
        /// </summary>
        public void StopAllAnimationOn3DMap(Dictionary<string, LottieAnimationView> lottieInfo)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            foreach (KeyValuePair<string, LottieAnimationView> kvp in lottieInfo)
            {
                kvp.Value.Stop();
            }
        }
    }
}
