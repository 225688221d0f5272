/*
 * Represents one device on the 3D map as a scene node. It holds a flat 2D icon, an optional 3D
 * icon, 2D and 3D backgrounds, a text label and a badge, and switches between a 2D look and a 3D
 * look. Every visual part takes its layout from GUIProperty tables indexed by IconMode.
 * PlayAnimation tweens each part between the entries for two modes, and showMode records the last
 * mode reached. Four invisible guide points are moved onto whichever icon is active, and their
 * screen positions, taken relative to the view three parents up, drive hit testing and the
 * placement of tooltip and popup. When the 3D resources are not yet loaded, the 3D animation waits
 * for a ResourcesLoaded handler, and that handler is removed again if the item goes back to 2D.
 */
using System;
using ZenlaLix.Common;
using ZenlaLix.Enum.Things;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Scene3D;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Animation = Tizen.NUI.Animation;
using View = Tizen.NUI.BaseComponents.View;
using HorizontalAlignment = Tizen.NUI.HorizontalAlignment;
using VerticalAlignment = Tizen.NUI.VerticalAlignment;

namespace MimeVex.Scene3DMap
{
    /// <summary>
    /// The item starts hidden. Nothing shows until Show2D or Show3D runs, and showMode lets
    /// repeated calls return early.
    /// </summary>
    public class DeviceItemInfo : DeviceItemInfoLongPress
    {
        /// <summary>
        /// Only used to choose the placement offset in SetComponent and to label log lines.
        /// </summary>
        private enum ComponentType
        {
            MorePopupType = 0,
            TooltipType,
        }

        /// <summary>
        /// icon2D is the parent of background2D and icon2DBadge, so it must be set before either of
        /// them.
        /// </summary>
        private View icon2D;
        private View icon3D;
        private View background2D;
        private View background3D;
        private TextLabel text;
        private ImageView icon2DBadge;

        /// <summary>
        /// Added to the flux view rather than to this item, so they are positioned in flux view
        /// coordinates. SetComponent hides, removes and disposes whichever one it replaces.
        /// </summary>
        private Component toolTip, morePopup;
        /// <summary>
        /// Invisible anchor views that are re-parented onto the active icon. Their ParentOrigin
        /// puts each one at an edge midpoint, so their ScreenPosition gives the item's on-screen
        /// bounds.
        /// </summary>
        private View topCenterPoint, rightCenterPoint, leftCenterPoint, bottomCenterPoint;
        /// <summary>
        /// Last mode set by Appear2D, Appear3D or a transition. The Icon2D, Icon3D and Background3D
        /// setters lay out new views in this mode when the item is visible, and in Hidden3D
        /// otherwise.
        /// </summary>
        private IconMode showMode;
        /// <summary>
        /// Watches the top guide point's world position and fires each time it crosses a 1.0 step,
        /// so moving the map re-places the tooltip.
        /// </summary>
        private PropertyNotification PointPositionNotification;
        public event EventHandler PositionChanged;

        /// <summary>
        /// Read only in GetProperty: CustomTag selects a separate 2D icon table.
        /// </summary>
        public DeviceItemType IconType { get; set; }

        /// <summary>
        /// Screen position of the top guide point minus the flux view's screen position, with Z
        /// fixed at 1. For example, a point at (640, 300) with the flux view at (100, 50) gives
        /// (540, 250, 1). When the item is not attached, the raw screen position is returned.
        /// </summary>
        public Position TopCenter
        {
            get
            {
                var sourceView = GetFluxView();
                if (sourceView != null)
                {
                    return new Position(topCenterPoint.ScreenPosition.X - sourceView.ScreenPosition.X,
                        topCenterPoint.ScreenPosition.Y - sourceView.ScreenPosition.Y,
                        1);
                }
                else
                {
                    return new Position(topCenterPoint.ScreenPosition.X,
                        topCenterPoint.ScreenPosition.Y,
                        1);
                }
            }
        }
        /// <summary>
        /// Same conversion as TopCenter, using the right guide point.
        /// </summary>
        public Position RightCenter
        {
            get
            {
                var sourceView = GetFluxView();
                if (sourceView != null)
                {
                    return new Position(rightCenterPoint.ScreenPosition.X - sourceView.ScreenPosition.X,
                        rightCenterPoint.ScreenPosition.Y - sourceView.ScreenPosition.Y,
                        1);
                }
                else
                {
                    return new Position(rightCenterPoint.ScreenPosition.X,
                        rightCenterPoint.ScreenPosition.Y,
                        1);
                }
            }
        }
        /// <summary>
        /// Same conversion as TopCenter, using the left guide point.
        /// </summary>
        public Position LeftCenter
        {
            get
            {
                var sourceView = GetFluxView();
                if (sourceView != null)
                {
                    return new Position(leftCenterPoint.ScreenPosition.X - sourceView.ScreenPosition.X,
                        leftCenterPoint.ScreenPosition.Y - sourceView.ScreenPosition.Y,
                        1);
                }
                else
                {
                    return new Position(leftCenterPoint.ScreenPosition.X,
                        leftCenterPoint.ScreenPosition.Y,
                        1);
                }
            }
        }
        /// <summary>
        /// Same conversion as TopCenter, using the bottom guide point.
        /// </summary>
        public Position BottomCenter
        {
            get
            {
                var sourceView = GetFluxView();
                if (sourceView != null)
                {
                    return new Position(bottomCenterPoint.ScreenPosition.X - sourceView.ScreenPosition.X,
                        bottomCenterPoint.ScreenPosition.Y - sourceView.ScreenPosition.Y,
                        1);
                }
                else
                {
                    return new Position(bottomCenterPoint.ScreenPosition.X,
                        bottomCenterPoint.ScreenPosition.Y,
                        1);
                }
            }
        }

        /// <summary>
        /// X and Y must be in flux view coordinates, the same space as TopCenter and the others.
        /// The box spans the left to right guide points on X and the top to bottom guide points on
        /// Y. An item that is not attached never matches.
        /// </summary>
        public bool IsInRect(float X, float Y)
        {
            var sourceView = GetFluxView();
            if (sourceView == null)
            {
                Log.Error("3DMAP", "No Flux View");
                return false;
            }

            Log.Debug("3DMAP", $"{Name}");
            Log.Debug("3DMAP", $"X: from {leftCenterPoint.ScreenPosition.X - sourceView.ScreenPosition.X} to {rightCenterPoint.ScreenPosition.X - sourceView.ScreenPosition.X}");
            Log.Debug("3DMAP", $"Y: from {topCenterPoint.ScreenPosition.Y - sourceView.ScreenPosition.Y} to {bottomCenterPoint.ScreenPosition.Y - sourceView.ScreenPosition.Y}");
            Log.Debug("3DMAP", $"Mouse Pointer: ({X}, {Y})");

            // All four edges are inclusive. With left at 100 and right at 180, X = 100 and X = 180
            // both count as inside.
            if (leftCenterPoint.ScreenPosition.X - sourceView.ScreenPosition.X <= X
                && X <= rightCenterPoint.ScreenPosition.X - sourceView.ScreenPosition.X
                && topCenterPoint.ScreenPosition.Y - sourceView.ScreenPosition.Y <= Y
                && Y <= bottomCenterPoint.ScreenPosition.Y - sourceView.ScreenPosition.Y)
            {
                Log.Info("3DMAP", $"Name: {Name}");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disposes the icons, the label, the popup and the tooltip, then this item. The item must
        /// not be used afterwards.
        /// </summary>
        public void DisposeAll()
        {
            Icon2D?.Dispose();
            Icon3D?.Dispose();
            Text?.Dispose();
            morePopup?.Dispose();
            toolTip?.Dispose();
            Dispose();
        }

        /// <summary>
        /// Assigning replaces and disposes the previous popup, and assigning null just disposes it.
        /// The item should already be attached, or GetFluxView returns null and the new component
        /// is not added anywhere.
        /// </summary>
        public Component MorePopup
        {
            get => morePopup;
            set => morePopup = SetComponent(morePopup, value, ComponentType.MorePopupType);
        }
        /// <summary>
        /// Same replacement rules as MorePopup. PointPositionChanged later keeps this one placed
        /// over TopCenter.
        /// </summary>
        public Component Tooltip
        {
            get => toolTip;
            set => toolTip = SetComponent(toolTip, value, ComponentType.TooltipType);
        }

        /// <summary>
        /// Climbs parent, grandparent and great-grandparent. It returns null if any level is
        /// missing or the last one is not a View. Only a missing first parent is logged.
        /// </summary>
        private View GetFluxView()
        {
            Container parentView = this.GetParent();
            if (parentView == null)
            {
                Log.Error("3DMAP", "DeviceItemInfo has not been added to the Map Scene");
                return null;
            }
            return parentView?.GetParent()?.GetParent() as View;
        }

        /// <summary>
        /// Returns the new component so the property setter can store it. The new component is
        /// added hidden, so the caller decides when to show it.
        /// </summary>
        private Component SetComponent(Component destComponent, Component component, ComponentType type)
        {
            if (destComponent != null)
            {
                Log.Debug("3DMAP", $"Remove previous {type} of {Name}");
                destComponent.Hide();
                GetFluxView()?.Remove(destComponent);
                destComponent.Dispose();
            }

            if (component != null)
            {
                Log.Debug("3DMAP", $"Add new {type} of {Name}");
                // Pivot BottomCenter at a TopLeft origin puts the component's bottom middle at
                // Position measured from the flux view's top-left, the same space TopCenter uses.
                component.ParentOrigin = ParentOrigin.TopLeft;
                component.PivotPoint = PivotPoint.BottomCenter;
                component.PositionUsesPivotPoint = true;
                // The tooltip sits 20 units above TopCenter, and the popup is also shifted 100
                // units left. With TopCenter at (540, 250), the tooltip goes to (540, 230) and the
                // popup to (440, 230).
                component.Position = type == ComponentType.TooltipType ?
                                        new Position(TopCenter.X, TopCenter.Y - 20.0F, TopCenter.Z) :
                                        new Position(TopCenter.X - 100.0F, TopCenter.Y - 20.0F, TopCenter.Z);

                GetFluxView()?.Add(component);
                component.Hide();
            }

            return component;
        }

        /// <summary>
        /// A null assignment is ignored, so the current label stays. A replaced label is removed
        /// from the item but not disposed.
        /// </summary>
        public TextLabel Text
        {
            get => text;
            set
            {
                if (value != null)
                {
                    if (text != null)
                    {
                        this.Remove(text);
                    }

                    text = value;
                    // The item itself is scaled by CellSize, so dividing by it cancels that. If
                    // CellSize were 100 and FontScaleFactor 1, the scale would be 0.0095, which
                    // the item's scale brings back to an effective 0.95.
                    text.Scale = new Vector3(0.95f/GUIProperty.CellSize, 0.95f/GUIProperty.CellSize, 1) / GUIProperty.FontScaleFactor;
                    text.PositionUsesPivotPoint = true;
                    text.ParentOrigin = ParentOrigin.Center;
                    text.PivotPoint = PivotPoint.Center;

                    // Places the label's centre half the background size below the item's centre,
                    // in item units.
                    text.Position = new Position(0, GUIProperty.IconBgSize * 0.5f / GUIProperty.CellSize, 0);
                    text.HorizontalAlignment = HorizontalAlignment.Center;
                    text.VerticalAlignment = VerticalAlignment.Center;

                    this.Add(text);
                    // Stays hidden until ShowText, Appear2D or Show3Dto2D shows it.
                    text.Hide();
                }
            }
        }

        /// <summary>
        /// The previous icon is removed but not disposed. Null leaves the item without a 2D icon.
        /// </summary>
        public View Icon2D
        {
            get => icon2D;
            set
            {
                Log.Info("3DMAP", $"set 2D : {value}");
                if (icon2D != null)
                {
                    Remove(icon2D);
                }

                icon2D = value;
                if (value != null)
                {
                    // The icon is snapped to the current mode without animation before being
                    // added.
                    ResetIcon2D(Visibility ? showMode : IconMode.Hidden3D);
                    Add(icon2D);
                }
            }
        }

        /// <summary>
        /// Snaps icon2D to the table entry for iconMode with no animation. A missing opacity
        /// becomes 0, which makes the icon fully transparent.
        /// </summary>
        public void ResetIcon2D(IconMode iconMode)
        {
            if (icon2D != null)
            {
                icon2D.PositionUsesPivotPoint = true;
                icon2D.ParentOrigin = ParentOrigin.Center;
                icon2D.Orientation = GUIProperty.Icon2D[(int)iconMode].orientation;
                icon2D.Position = GUIProperty.Icon2D[(int)iconMode].position;
                icon2D.Opacity = GUIProperty.Icon2D[(int)iconMode].opacity.GetValueOrDefault();
                icon2D.Scale = GUIProperty.Icon2D[(int)iconMode].scale;
            }
        }

        /// <summary>
        /// Same replacement rules as Icon2D. The previous 3D icon is removed, not disposed.
        /// </summary>
        public View Icon3D
        {
            get => icon3D;
            set
            {
                Log.Info("3DMAP", $"set 3D : {value}");
                if (icon3D != null)
                {
                    Remove(icon3D);
                }

                icon3D = value;
                if (value != null)
                {
                    ResetIcon3D(Visibility ? showMode : IconMode.Hidden3D);
                    Add(icon3D);
                }
            }
        }

        /// <summary>
        /// The scale is multiplied by SizeWidth, the same way CalculateScaleProperty treats Model
        /// targets, so the table scale is relative to the item width.
        /// </summary>
        public void ResetIcon3D(IconMode iconMode)
        {
            if (icon3D != null)
            {
                icon3D.PivotPoint = new Position(0.5f, 0.5f, 0);
                icon3D.PositionUsesPivotPoint = true;
                icon3D.Position = GUIProperty.Icon3D[(int)iconMode].position;
                icon3D.Scale = GUIProperty.Icon3D[(int)iconMode].scale * SizeWidth;
            }
        }

        /// <summary>
        /// Snaps only position and scale. Opacity and orientation are left as they are.
        /// </summary>
        public void ResetBackground3D(IconMode iconMode)
        {
            if (background3D != null)
            {
                background3D.PositionUsesPivotPoint = true;
                background3D.Position = GUIProperty.Background3D[(int)iconMode].position;
                background3D.Scale = GUIProperty.Background3D[(int)iconMode].scale;
            }
        }

        public View Background3D
        {
            get => background3D;
            set
            {
                Log.Info(Scene3DOption.LogTag, $"set Background : {value}");
                if (background3D != null)
                {
                    Remove(background3D);
                }

                background3D = value;
                if (value != null)
                {
                    background3D.Name = "background";
                    ResetBackground3D(Visibility ? showMode : IconMode.Hidden3D);
                    Add(background3D);
                }
            }
        }

        /// <summary>
        /// Parented to icon2D, not to the item, so it follows the 2D icon's transforms. Its 1x1
        /// size is scaled by IconBgSize / IconSize relative to that icon.
        /// </summary>
        public View Background2D
        {
            get => background2D;
            set
            {
                if (background2D != null)
                {
                    Remove(background2D);
                }

                background2D = value;
                if (value != null)
                {
                    background2D.Name = "background";
                    background2D.Size = new Size(1, 1, 0);
                    background2D.Scale = new Vector3(GUIProperty.IconBgSize / GUIProperty.IconSize);
                    background2D.CornerRadius = new Vector4(.5f, .5f, .5f, .5f);
                    this.icon2D.Add(background2D);
                    // Sets the colour again with the same high-contrast choice the constructor
                    // uses, so a view passed in from elsewhere gets the theme colour too.
                    if (ResourceUtility.IsHighContrast)
                    {
                        background2D.BackgroundColor = new Color("#232323");
                    }
                    else
                    {
                        background2D.BackgroundColor = new Color("#A6B7BE");
                    }
                }
            }
        }

        /// <summary>
        /// Attached to icon2D and sized 0.4 in icon2D's units. The Z offset of 0.2 puts it in front
        /// of the icon face.
        /// </summary>
        public ImageView Icon2DBadge
        {
            get => icon2DBadge;
            set
            {
                if (icon2DBadge != null)
                {
                    icon2D?.Remove(icon2DBadge);
                }

                icon2DBadge = value;
                if (value != null)
                {
                    icon2DBadge.Name = "iconBadge";
                    icon2DBadge.Size = new Size(0.4f, 0.4f, 0);
                    icon2DBadge.PositionUsesPivotPoint = true;
                    icon2DBadge.Position = new Position(0, 0, 0.2f);
                    icon2D.Add(icon2DBadge);
                }
            }
        }

        public string DeviceId { get; set; }
        public string DeviceType { get; set; }
        public CloudDeviceStatus CloudDeviceStatus { get; set; }

        /// <summary>
        /// Icon2D must be assigned before Background2D, because the Background2D setter adds to
        /// icon2D. The guide points are created here but stay unattached until a show call moves
        /// them onto an icon.
        /// </summary>
        public DeviceItemInfo(string deviceId, View Icon2D, View Icon3D)
        {
            PivotPoint = new Position(0.5f, 0.5f, 0.5f);
            ParentOrigin = new Position(0f,0f,0f);
            PositionUsesPivotPoint = true;
            SizeScalePolicy = SizeScalePolicyType.FillWithAspectRatio;

            Focusable = true;
            // Scales the whole item by CellSize. The Text setter divides this back out for the
            // label.
            Scale = new Vector3(GUIProperty.CellSize);

            KeyEvent += OnDevicePressKeyEvent;

            this.Icon2D = Icon2D;
            this.Icon3D = Icon3D;

            DeviceId = deviceId;
            
            Color bgColor = new Color("#A6B7BE");
            
            if (ResourceUtility.IsHighContrast)
            {
                bgColor = new Color("#232323");
            }

            Background2D = new View{BackgroundColor = bgColor};

            topCenterPoint = new View
            {
                PivotPoint = new Position(0.5f, 0.5f, 0.5f),
                PositionUsesPivotPoint = true,
            };
            
            rightCenterPoint = new View
            {
                PivotPoint = new Position(0.5f, 0.5f, 0.5f),
                PositionUsesPivotPoint = true,
            };
            
            leftCenterPoint = new View
            {
                PivotPoint = new Position(0.5f, 0.5f, 0.5f),
                PositionUsesPivotPoint = true,
            };
            
            bottomCenterPoint = new View
            {
                PivotPoint = new Position(0.5f, 0.5f, 0.5f),
                PositionUsesPivotPoint = true,
            };

            // The notification is only registered on the top point, and the other three move with
            // it because they share a parent.
            PointPositionNotification = topCenterPoint.AddPropertyNotification("worldPosition", PropertyCondition.Step(1.0f));
            PointPositionNotification.Notified += PointPositionChanged;

            // Hidden until Show2D or Show3D, which pick the appear path while Visibility is false.
            Hide();
        }

        /// <summary>
        /// A 2D-only item. Its 3D look is the 2D icon laid out in Show3D mode over background3D.
        /// </summary>
        public DeviceItemInfo(string deviceId, View Icon) : this(deviceId, Icon, null)
        {
        }

        /// <summary>
        /// Re-applies the tooltip offset used in SetComponent, then forwards the notification args
        /// to PositionChanged subscribers.
        /// </summary>
        void PointPositionChanged(object source, PropertyNotification.NotifyEventArgs e)
        {
            if (toolTip != null)
            {
                Log.Debug("3DMAP", "Adjust the position of a device tooltip");
                toolTip.Position = new Position(TopCenter.X, TopCenter.Y - 20.0F, TopCenter.Z);
            }

            PositionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Matches target by reference against the four stored views. It returns null for any other
        /// view, which PlayAnimation logs and skips.
        /// </summary>
        private IconProperty GetProperty(View target, IconMode mode)
        {
            if (target == icon2D)
            {
                if (IconType == DeviceItemType.CustomTag )
                {
                    return GUIProperty.Icon2DForCustomTag[(int) mode];
                }
                else
                {
                    return GUIProperty.Icon2D[(int)mode];
                }
            }
            else if (target == icon3D)
            {
                return GUIProperty.Icon3D[(int) mode];
            }
            else if (target == background2D)
            {
                return GUIProperty.Background2D[(int) mode];
            }
            else if (target == background3D)
            {
                return GUIProperty.Background3D[(int) mode];
            }

            return null;
        }

        /// <summary>
        /// A transition out of a hidden mode takes priority, so Hidden3D to Show3D and even Hidden
        /// to Hidden use IconShowDuration. Show3D to Hidden2D uses IconHideDuration, Show2D to
        /// Show3D uses Icon2DShowDuration, and Show3D to Show2D uses IconShowDuration.
        /// </summary>
        private Animation GetAnimation(IconMode currentMode, IconMode nextMode)
        {
            if ((currentMode == IconMode.Hidden3D) || (currentMode == IconMode.Hidden2D))
            {
                return new Animation(MotionProperty.IconShowDuration);
            }
            else if ((nextMode == IconMode.Hidden3D) || (nextMode == IconMode.Hidden2D))
            {
                return new Animation(MotionProperty.IconHideDuration);
            }
            else if (currentMode == IconMode.Show2D)
            {
                return new Animation(MotionProperty.Icon2DShowDuration);
            }
            else
            {
                return new Animation(MotionProperty.IconShowDuration);
            }
        }

        /// <summary>
        /// Only transitions that start from a hidden mode use AppearMapFunction.
        /// </summary>
        private AlphaFunction GetAlphaFunction(IconMode currentMode, IconMode nextMode)
        {
            if ((currentMode == IconMode.Hidden3D) || (currentMode == IconMode.Hidden2D))
            {
                return MotionProperty.AppearMapFunction;
            }
            else
            {
                return MotionProperty.IconShowHideFunction;
            }
        }

        /// <summary>
        /// Scene3D models get their table scale multiplied by the item width, matching ResetIcon3D.
        /// Other views use the table value unchanged.
        /// </summary>
        private Vector3 CalculateScaleProperty(Vector3 scale, View target)
        {
            if (target is Model)
            {
                return scale * SizeWidth;
            }
            else
            {
                return scale;
            }
        }

        /// <summary>
        /// Looks up both mode entries for target and builds one new Animation, which is not kept in
        /// a field. Scale, position, opacity and orientation each animate linearly between the two
        /// entries when both are set. Otherwise the value is snapped: the current entry wins, and
        /// opacity falls back to 1 if neither entry has one. Playback starts after
        /// delayMilliseconds.
        /// </summary>
        private void PlayAnimation(View target, IconMode currentMode, IconMode nextMode, int delayMilliseconds = 0)
        {
            if (target == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "View target is null");
                return;
            }

            var currentProperty = GetProperty(target, currentMode);
            var nextProperty = GetProperty(target, nextMode);
            var alphaFunction = GetAlphaFunction(currentMode, nextMode);
            
            Animation animation = GetAnimation(currentMode, nextMode);

            if (currentProperty == null || nextProperty == null || animation == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "one of currentProperty, nextProperty, or animation is null");
                return;
            }

            if (currentProperty.scale != null && nextProperty.scale != null)
            {
                var keys = new KeyFrames();
                keys.Add(0.0f, CalculateScaleProperty(currentProperty.scale, target));
                keys.Add(1.0f, CalculateScaleProperty(nextProperty.scale, target));
                animation?.AnimateBetween(target, "Scale", keys, Animation.Interpolation.Linear, alphaFunction);
            }
            else
            {
                // Snapping to the start value means that when only currentMode defines it, the
                // view stays where it is. For example, a Hidden2D entry without a scale takes
                // Show2D's scale at once.
                target.Scale = currentProperty.scale ?? nextProperty.scale;
            }

            if (currentProperty.position != null && nextProperty.position != null)
            {
                var keys = new KeyFrames();
                keys.Add(0.0f, currentProperty.position);
                keys.Add(1.0f, nextProperty.position);
                animation?.AnimateBetween(target, "Position", keys, Animation.Interpolation.Linear, alphaFunction);
            }
            else
            {
                target.Position = currentProperty.position ?? nextProperty.position;
            }

            if (currentProperty.opacity != null && nextProperty.opacity != null)
            {
                var keys = new KeyFrames();
                keys.Add(0.0f, currentProperty.opacity);
                keys.Add(1.0f, nextProperty.opacity);
                animation?.AnimateBetween(target, "Opacity", keys, Animation.Interpolation.Linear, alphaFunction);
            }
            else
            {
                target.Opacity = (float) (currentProperty.opacity ?? nextProperty.opacity ?? 1);
            }

            if (currentProperty.orientation != null && nextProperty.orientation != null)
            {
                var keys = new KeyFrames();
                keys.Add(0.0f, currentProperty.orientation);
                keys.Add(1.0f, nextProperty.orientation);
                animation?.AnimateBetween(target, "Orientation", keys, Animation.Interpolation.Linear, alphaFunction);
            }
            else
            {
                target.Orientation = currentProperty.orientation ?? nextProperty.orientation;
            }

            animation?.PlayAfter(delayMilliseconds);
        }

        /// <summary>
        /// From hidden, the 2D look appears from scratch. Otherwise it is animated out of the 3D
        /// look.
        /// </summary>
        public void Show2D()
        {
            if (!Visibility)
            {
                Appear2D();
            }
            else
            {
                Show3Dto2D();
            }
        }

        /// <summary>
        /// From hidden, the 3D look appears from scratch. Otherwise it is animated out of the 2D
        /// look.
        /// </summary>
        public void Show3D()
        {
            if (!Visibility)
            {
                Appear3D();
            }
            else
            {
                Show2Dto3D();
            }
        }

        /// <summary>
        /// Does nothing when no label was set.
        /// </summary>
        public void ShowText()
        {
            if (text != null)
            {
                Logger.DebugTag(Scene3DOption.LogTag, $"Show 2D with Text {text.Text}");
                text.Show();
            }
        }

        public void HideText()
        {
            if (text != null)
            {
                Logger.DebugTag(Scene3DOption.LogTag, $"Hide 2D with Text {text.Text}");
                text.Hide();
            }
        }

        /// <summary>
        /// The points are removed from icon3D before being added to icon2D. They land on the top,
        /// right, left and bottom edge midpoints in icon2D's Z = 0 plane. If icon2D is null, they
        /// are left detached.
        /// </summary>
        private void MoveGuidePointsToIcon2D()
        {
            icon3D?.Remove(topCenterPoint);
            icon3D?.Remove(rightCenterPoint);
            icon3D?.Remove(leftCenterPoint);
            icon3D?.Remove(bottomCenterPoint);

            icon2D?.Add(topCenterPoint);
            icon2D?.Add(rightCenterPoint);
            icon2D?.Add(leftCenterPoint);
            icon2D?.Add(bottomCenterPoint);

            topCenterPoint.ParentOrigin = new Position(0.5f, 0, 0);
            rightCenterPoint.ParentOrigin = new Position(1, 0.5f, 0);
            leftCenterPoint.ParentOrigin = new Position(0, 0.5f, 0);
            bottomCenterPoint.ParentOrigin = new Position(0.5f, 1, 0);
        }

        /// <summary>
        /// On the model, top is at depth 1 and bottom at depth 0, while left and right sit at mid
        /// depth. The vertical bounds therefore come from the model's depth axis.
        /// </summary>
        private void MoveGuidePointsToIcon3D()
        {
            icon2D?.Remove(topCenterPoint);
            icon2D?.Remove(rightCenterPoint);
            icon2D?.Remove(leftCenterPoint);
            icon2D?.Remove(bottomCenterPoint);

            icon3D?.Add(topCenterPoint);
            icon3D?.Add(rightCenterPoint);
            icon3D?.Add(leftCenterPoint);
            icon3D?.Add(bottomCenterPoint);

            topCenterPoint.ParentOrigin = new Position(0.5f, 0.5f, 1);
            rightCenterPoint.ParentOrigin = new Position(1, 0.5f, 0.5f);
            leftCenterPoint.ParentOrigin = new Position(0, 0.5f, 0.5f);
            bottomCenterPoint.ParentOrigin = new Position(0.5f, 0.5f, 0);
        }

        /// <summary>
        /// Runs once when the model finishes loading and unsubscribes itself. The delay passed to
        /// Appear3D is not carried over.
        /// </summary>
        private void PlayAppear3D(object sender, System.EventArgs e)
        {
            PlayAnimation(icon3D, IconMode.Hidden3D, IconMode.Show3D);

            MoveGuidePointsToIcon3D();
            icon3D.ResourcesLoaded -= PlayAppear3D;
        }

        /// <summary>
        /// Deferred form of the no-model branch of Appear3D, run once background3D has loaded.
        /// </summary>
        private void PlayAppearBackground3D(object sender, System.EventArgs e)
        {
            PlayAnimation(icon2D, IconMode.Hidden3D, IconMode.Show3D);
            PlayAnimation(background3D, IconMode.Hidden3D, IconMode.Show3D);

            MoveGuidePointsToIcon2D();
            background3D.ResourcesLoaded -= PlayAppearBackground3D;
        }

        /// <summary>
        /// With a model, the model animates in and the 2D icon is parked in Hidden3D. Without one,
        /// the 2D icon and background3D animate into Show3D. showMode becomes Show3D at once, even
        /// while a load is still pending.
        /// </summary>
        private void Appear3D(int delayMilliseconds = 0)
        {
            Show();
            text?.Hide();
            if (icon3D != null)
            {
                ResetIcon2D(IconMode.Hidden3D);
                ResetIcon3D(IconMode.Show3D);

                // An unloaded model would animate with no content, so the animation waits for
                // ResourcesLoaded instead.
                if (icon3D.IsResourceReady())
                {
                    PlayAnimation(icon3D, IconMode.Hidden3D, IconMode.Show3D, delayMilliseconds);
                    MoveGuidePointsToIcon3D();
                }
                else
                {
                    icon3D.ResourcesLoaded += PlayAppear3D;
                }
            }
            else
            {
                ResetIcon2D(IconMode.Show3D);
                ResetBackground3D(IconMode.Show3D);

                // Hides the flat 2D backdrop behind the icon while the 3D background is used.
                background2D.Opacity = 0;

                // True when background3D is null or already loaded. With no background3D, the
                // animation runs at once, and PlayAnimation logs and skips that null target.
                if (background3D?.IsResourceReady() != false)
                {
                    PlayAnimation(icon2D, IconMode.Hidden3D, IconMode.Show3D, delayMilliseconds);
                    PlayAnimation(background3D, IconMode.Hidden3D, IconMode.Show3D, delayMilliseconds);
                    MoveGuidePointsToIcon2D();
                }
                else
                {
                    background3D.ResourcesLoaded += PlayAppearBackground3D;
                }
            }
            showMode = IconMode.Show3D;
        }

        /// <summary>
        /// Takes off the handlers that wait for the 3D resources, so a load that ends after the item
        /// went back to 2D does not animate the 3D look in.
        /// </summary>
        private void CancelPendingAppear3D()
        {
            // Removing a handler that was never added does nothing, so this is harmless when no
            // load is pending.
            if (icon3D != null)
            {
                icon3D.ResourcesLoaded -= PlayAppear3D;
            }
            if (background3D != null)
            {
                background3D.ResourcesLoaded -= PlayAppearBackground3D;
            }
        }

        /// <summary>
        /// Snaps the 2D icon to Show2D and parks the model, drops any pending 3D appear, then
        /// animates background3D out and icon2D in from Hidden2D.
        /// </summary>
        private void Appear2D(int delayMilliseconds = 0)
        {
            Show();
            text?.Show();
            ResetIcon2D(IconMode.Show2D);
            ResetIcon3D(IconMode.Hidden3D);
            CancelPendingAppear3D();
            // Unlike ResetIcon2D, a missing table opacity falls back to 1 here, so the backdrop
            // stays visible.
            background2D.Opacity = GUIProperty.Background2D[(int)IconMode.Show2D].opacity.GetValueOrDefault(1);

            // When background3D is null, PlayAnimation logs an error and returns, and the icon
            // animation still runs.
            PlayAnimation(background3D, IconMode.Show3D, IconMode.Hidden3D);
            PlayAnimation(icon2D, IconMode.Hidden2D, IconMode.Show2D, delayMilliseconds);

            MoveGuidePointsToIcon2D();
            showMode = IconMode.Show2D;
        }

        /// <summary>
        /// Show() and the label hide run before the early return, so calling this while already in
        /// 3D still makes the item visible. Unlike Appear3D, the model animates without waiting for
        /// its resources.
        /// </summary>
        private void Show2Dto3D()
        {
            Show();
            text?.Hide();

            if (showMode == IconMode.Show3D)
            {
                return;
            }

            if (icon3D != null)
            {
                PlayAnimation(icon3D, IconMode.Hidden3D, IconMode.Show3D);
                PlayAnimation(icon2D, IconMode.Show2D, IconMode.Hidden2D);
                MoveGuidePointsToIcon3D();
            }
            else
            {
                // Without a model, the 2D icon itself tweens into its Show3D layout over the 3D
                // background.
                PlayAnimation(icon2D, IconMode.Show2D, IconMode.Show3D);
                PlayAnimation(background3D, IconMode.Hidden3D, IconMode.Show3D);
                PlayAnimation(background2D, IconMode.Show2D, IconMode.Hidden2D);
                MoveGuidePointsToIcon2D();
            }

            showMode = IconMode.Show3D;
        }

        /// <summary>
        /// The pending 3D handlers are removed before the early return. This matters because
        /// Appear3D sets showMode to Show3D while the load can still be waiting.
        /// </summary>
        private void Show3Dto2D()
        {
            Show();
            text?.Show();
            CancelPendingAppear3D();

            if (showMode == IconMode.Show2D)
            {
                return;
            }

            if (icon3D != null)
            {
                PlayAnimation(icon3D, IconMode.Show3D, IconMode.Hidden3D);
                PlayAnimation(icon2D, IconMode.Hidden2D, IconMode.Show2D);
            }
            else
            {
                PlayAnimation(background3D, IconMode.Show3D, IconMode.Hidden3D);
                PlayAnimation(background2D, IconMode.Hidden2D, IconMode.Show2D);
                // In the 2D-only layout, icon2D plays the 3D role, so it animates from its Show3D
                // entry rather than from Hidden2D.
                PlayAnimation(icon2D, IconMode.Show3D, IconMode.Show2D);
            }

            // Both branches end with the 2D icon visible, so the guide points go back onto it for
            // hit testing and tooltip placement.
            MoveGuidePointsToIcon2D();
            showMode = IconMode.Show2D;
        }
    }
}
