/*
 * Drives two Scene3D cameras on a SceneView: a "Top" camera taken from the view's first camera,
 * and a "Perspective" camera that is created and selected at construction. When the view is laid
 * out at a new size, ResetCamera serializes the view options to JSON and asks MapModelConverter
 * for each camera's home placement. It applies those placements, rebuilds per-level zoom distances
 * from desired icon pixel sizes, and moves the selected camera to the current zoom level. Level -1
 * means the converter's home position; levels 0 and up keep a fixed distance from a focus point.
 * MapProperty must be set before ResetCamera or the parameterless zoom calls do anything useful.
 */
using System;
using System.Collections.Generic;
using ZenlaLix.Common;
using Newtonsoft.Json;
using RendaVan.Common;
using Tizen;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Scene3D;
using Tizen.NUI;


namespace MimeVex.Scene3DMap
{
    internal class CameraControl : IDisposable
    {
        /// <summary>
        /// Raised when either camera's position changes by a step of 0.1; the property notification
        /// is passed on as sender.
        /// </summary>
        public event EventHandler OnUpdated;

        /// <summary>
        /// The sender passed to handlers is the name string of the selected camera, not this
        /// object.
        /// </summary>
        public event EventHandler OnTransitionFinished;

        /// <summary>
        /// Raised after every relayout, whether or not the size changed.
        /// </summary>
        public event EventHandler OnSceneUpdated;

        private SceneView sceneView;

        private MapModelProperty mapModelProperty;

        /// <summary>
        /// X and Y of the point that zoom and MovePivot aim the camera at; Z of that point is
        /// always 0.
        /// </summary>
        private float lastFocusedPositionX;

        private float lastFocusedPositionY;

        /// <summary>
        /// Bounding-box centre, refreshed only when ForceMinimumDistance is on; used as the
        /// zoom-level-0 target for a camera whose home is too close.
        /// </summary>
        private Position mapCenterPosition = new Position(0, 0, 0);

        /// <summary>
        /// Keyed by camera name; lookups use the selected camera's name, so a camera not registered
        /// here is skipped by zoom calls.
        /// </summary>
        private Dictionary<string, CameraProperty> cameraProperties = new Dictionary<string, CameraProperty>();

        private readonly string topViewCameraName = "Top";

        private readonly string perspViewCameraName = "Perspective";

        private Camera perspCamera;

        private Camera topCamera;

        /// <summary>
        /// Serialized to JSON and handed to the converter; its padding and aspect ratio are filled
        /// in through the setters and calculateCameraView.
        /// </summary>
        private readonly CameraViewOption topCameraViewOption = new CameraViewOption();

        private readonly CameraViewOption perspCameraViewOption = new CameraViewOption();

        /// <summary>
        /// Stored as truncated ints, so sub-pixel size changes do not trigger a camera reset.
        /// </summary>
        private int lastSceneViewWidth;

        private int lastSceneViewHeight;

        /// <summary>
        /// One entry per zoom level; entry i produces zoomProperties[i].
        /// </summary>
        private int[] zoomLevelDesiredPixels;

        /// <summary>
        /// Index 0's distance also serves as the minimum distance a camera's home may have from the
        /// map centre.
        /// </summary>
        private List<ZoomProperty> zoomProperties = new List<ZoomProperty>();

        /// <summary>
        /// Valid range is -1 to zoomProperties.Count - 1; -1 means the camera sits at its converter
        /// home position.
        /// </summary>
        private int currentZoomLevel = -1;

        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Shared by every animated move; moveTo clears it first, so a new move replaces one still
        /// running.
        /// </summary>
        private Animation moveAnimation;

        /// <summary>
        /// The perspective camera is added and selected here, so it is the camera shown until
        /// another is selected.
        /// </summary>
        public CameraControl(SceneView sceneView)
        {
            this.sceneView = sceneView;

            topCamera = sceneView.GetCamera(0);
            topCamera.Name = this.topViewCameraName;

            CameraProperty topCameraProperty = new CameraProperty
            {
                Camera = this.topCamera,
                Property = new CameraViewProperty(),
                PositionChangedNotification = this.topCamera.AddPropertyNotification("Position", PropertyCondition.Step(0.1f)),
            };

            cameraProperties.Add(this.topViewCameraName, topCameraProperty);

            perspCamera = new Camera();
            perspCamera.Name = this.perspViewCameraName;
            sceneView.AddCamera(perspCamera);
            sceneView.SelectCamera(perspCamera.Name);

            CameraProperty perspCameraProperty = new CameraProperty
            {
                Camera = perspCamera,
                Property = new CameraViewProperty(),
                PositionChangedNotification = this.perspCamera.AddPropertyNotification("Position", PropertyCondition.Step(0.1f)),
            };

            cameraProperties.Add(this.perspViewCameraName, perspCameraProperty);

            // Init Property
            perspCameraViewOption.Theta = 60;
            perspCameraViewOption.Phi = 30;

            // Handlers are attached only after both cameras are in cameraProperties, because the
            // handlers and zoom code look cameras up there.
            sceneView.Relayout += this.OnSceneViewUpdated;
            sceneView.CameraTransitionFinished += this.OnCameraTransitionFinished;
            topCameraProperty.PositionChangedNotification.Notified += this.OnPositionChangeNotified;
            perspCameraProperty.PositionChangedNotification.Notified += this.OnPositionChangeNotified;

            moveAnimation = new Animation(MotionProperty.CameraMoveAnimationDuration);
        }

        /// <summary>
        /// Set by calculateCameraView to width divided by height.
        /// </summary>
        public float AspectRatio { get; set; }

        /// <summary>
        /// Only the perspective option carries this value.
        /// </summary>
        public float Max3DIconHeight
        {
            set { perspCameraViewOption.Max3DIconHeight = value; }
        }

        public float TopCameraLeftPadding
        {
            set => topCameraViewOption.PaddingLeft = value;
        }

        public float TopCameraRightPadding
        {
            set => topCameraViewOption.PaddingRight = value;
        }

        public float TopCameraTopPadding
        {
            set => topCameraViewOption.PaddingTop = value;
        }

        public float TopCameraBottomPadding
        {
            set => topCameraViewOption.PaddingBottom = value;
        }

        public float PerspCameraLeftPadding
        {
            set => perspCameraViewOption.PaddingLeft = value;
        }

        public float PerspCameraRightPadding
        {
            set => perspCameraViewOption.PaddingRight = value;
        }

        public float PerspCameraTopPadding
        {
            set => perspCameraViewOption.PaddingTop = value;
        }

        public float PerspCameraBottomPadding
        {
            set => perspCameraViewOption.PaddingBottom = value;
        }

        public MapModelProperty MapProperty
        {
            set => mapModelProperty = value;
        }

        /// <summary>
        /// Skips the reset when the truncated size is unchanged; for example, two relayouts at
        /// 1920x1080 reset once, but both raise OnSceneUpdated.
        /// </summary>
        private void OnSceneViewUpdated(object sender, EventArgs e)
        {
            Log.Info(Scene3DOption.LogTag, $"sceneView resized : {sceneView.SizeWidth}, {sceneView.SizeHeight}");

            if (lastSceneViewWidth == (int)sceneView.SizeWidth && lastSceneViewHeight == (int)sceneView.SizeHeight)
            {
                Log.Info(Scene3DOption.LogTag, "do nothing because sceneView size has not changed");
                OnSceneUpdated?.Invoke(sender, e);
                return;
            }

            // The size is recorded even if ResetCamera returns early because MapProperty is unset,
            // so a later relayout at the same size will not retry it. In that case ResetCamera
            // must be called once MapProperty is set.
            ResetCamera();
            lastSceneViewWidth = (int)sceneView.SizeWidth;
            lastSceneViewHeight = (int)sceneView.SizeHeight;

            OnSceneUpdated?.Invoke(sender, e);
        }

        private void OnCameraTransitionFinished(object sender, EventArgs e)
        {
            Log.Info(Scene3DOption.LogTag, "camera transition finished");
            OnTransitionFinished?.Invoke(sceneView.GetSelectedCamera().Name, e);
        }

        private void OnPositionChangeNotified(object sender, PropertyNotification.NotifyEventArgs e)
        {
            OnUpdated?.Invoke(sender, e);
        }

        /// <summary>
        /// For each desired pixel size, computes a camera distance at which an icon of
        /// GUIProperty.IconSize world units appears that many pixels tall. ViewPortHeight is half
        /// the visible world height. Example: view height 1000 and 50 pixels give 1000 / 50 * 0.5 =
        /// 10 * IconSize. With a 60° field of view, tan 30° ≈ 0.577, so the distance is ≈ 17.3 *
        /// IconSize.
        /// </summary>
        private void updateZoomProperties()
        {
            if (zoomLevelDesiredPixels == null || zoomLevelDesiredPixels.Length == 0)
            {
                Log.Info(Scene3DOption.LogTag, "ZoomLevel hasn't set");
                return;
            }

            if ((int)sceneView.SizeHeight == 0 || (int)sceneView.SizeHeight == 0)
            {
                Log.Info(Scene3DOption.LogTag, "SceneView is not initialized");
                return;
            }

            // The top camera's vertical field of view, set in initializeCamera, drives the
            // distances for both cameras.
            float halfFovRadianTangent = (float)Math.Tan(topCamera.FieldOfView.ConvertToFloat() * 0.5f);

            zoomProperties.Clear();

            foreach (var desiredPixels in zoomLevelDesiredPixels)
            {
                ZoomProperty zoomProperty = new ZoomProperty
                {
                    ViewPortHeight = sceneView.SizeHeight / desiredPixels * 0.5f * GUIProperty.IconSize,
                };

                zoomProperty.Distance = zoomProperty.ViewPortHeight / halfFovRadianTangent;
                zoomProperties.Add(zoomProperty);

                Log.Info(Scene3DOption.LogTag, $"Zoom desiredPixel: {desiredPixels}, fov: {topCamera.FieldOfView.Value}, dist: {zoomProperty.Distance}, viewport: h {zoomProperty.ViewPortHeight}, w {zoomProperty.ViewPortWidth}");
            }

            // Level 0's distance may have changed, so each camera's too-close flag is recomputed.
            foreach (var cameraPair in cameraProperties)
            {
                checkIfCameraIsCloserThanMinimumDistance(cameraPair.Value);
            }
        }

        /// <summary>
        /// Moves only the selected camera, and only if it is registered here.
        /// </summary>
        private void setCurrentCameraPositionAsZoomLevel(bool enableAnimation)
        {
            if (cameraProperties.TryGetValue(sceneView.GetSelectedCamera().Name, out CameraProperty cp))
            {
                setCameraPositionAsZoomLevel(cp, enableAnimation);
            }
        }

        /// <summary>
        /// Level -1 returns the camera to its home position. Any other level places the camera at
        /// that level's distance from the focus point.
        /// </summary>
        private void setCameraPositionAsZoomLevel(CameraProperty cameraProperty, bool enableAnimation)
        {
            if (zoomProperties.Count == 0)
            {
                Log.Info(Scene3DOption.LogTag, "zoomLevels hasn't set");
                return;
            }

            if (currentZoomLevel < -1 || currentZoomLevel >= zoomProperties.Count)
            {
                Log.Info(Scene3DOption.LogTag, "currentZoomLevel is out of boundary");
                return;
            }

            Log.Info(Scene3DOption.LogTag, $"set {sceneView.GetSelectedCamera().Name} position with zoom level {currentZoomLevel}");

            Position targetPosition;

            if (currentZoomLevel == -1)
            {
                // Home position and near plane come from the converter result applied in
                // ResetCamera.
                targetPosition = new Position(cameraProperty.Property.PositionX, cameraProperty.Property.PositionY, cameraProperty.Property.PositionZ);
                cameraProperty.Camera.NearPlaneDistance = cameraProperty.Property.NearDistance;
                moveTo(cameraProperty.Camera, targetPosition, enableAnimation);
            }
            else
            {
                targetPosition = new Position(lastFocusedPositionX, lastFocusedPositionY, 0);

                // A camera whose home is within the minimum distance is aimed at the map centre at
                // level 0 instead of the focus point.
                if (currentZoomLevel == 0 && cameraProperty.IsCloserThanMinimumZoomDistance)
                {
                    targetPosition = mapCenterPosition;
                }

                moveCameraToKeepDistance(cameraProperty, targetPosition, zoomProperties[currentZoomLevel].Distance, enableAnimation);
            }
        }

        /// <summary>
        /// Measures from the camera's converter home position, not its live position, to the
        /// bounding-box centre. It relies on zoomProperties being filled and MapProperty being set,
        /// as in updateZoomProperties.
        /// </summary>
        private void checkIfCameraIsCloserThanMinimumDistance(CameraProperty camera)
        {
            if (!Scene3DOption.ForceMinimumDistance)
            {
                camera.IsCloserThanMinimumZoomDistance = false;
                return;
            }

            Position cameraPosition = new Vector3(camera.Property.PositionX, camera.Property.PositionY, camera.Property.PositionZ);
            mapCenterPosition = (mapModelProperty.BoundingBoxMax + mapModelProperty.BoundingBoxMin) * 0.5f;

            Vector3 cameraToCenter = mapCenterPosition - cameraPosition;

            Log.Info(Scene3DOption.LogTag, $"centerX:{mapCenterPosition.X}, Y:{mapCenterPosition.Y}, bbox {mapModelProperty.BoundingBoxMax.X} {mapModelProperty.BoundingBoxMax.Y} {mapModelProperty.BoundingBoxMin.X} {mapModelProperty.BoundingBoxMin.Y}");

            camera.IsCloserThanMinimumZoomDistance = false;

            if (cameraToCenter.Length() < zoomProperties[0].Distance)
            {
                camera.IsCloserThanMinimumZoomDistance = true;
                Log.Info(Scene3DOption.LogTag, $"{camera.Camera.Name} is closer than minimum zoom distance. centerX:{mapCenterPosition.X}, Y:{mapCenterPosition.Y}, distance:{cameraToCenter.Length()}");
            }
        }

        /// <summary>
        /// Slides the camera from its home position along the line toward the target until
        /// `distance` remains. Example: home (0,0,100), target (0,0,0), distance 40 gives length
        /// 100 and factor (100 - 40) / 100 = 0.6, so the camera goes to (0,0,40). Because the start
        /// is always the stored home, repeated calls do not accumulate.
        /// </summary>
        private void moveCameraToKeepDistance(CameraProperty cameraProperty, Vector3 target, float distance, bool enableAnimation)
        {
            Vector3 cameraPosition = new Vector3(cameraProperty.Property.PositionX, cameraProperty.Property.PositionY, cameraProperty.Property.PositionZ);
            Vector3 cameraToTarget = target - cameraPosition;

            if (cameraToTarget == null)
            {
                Log.Info(Scene3DOption.LogTag, $"camera to target is null, don't move camera");
                return;
            }

            Vector3 newCameraPosition = cameraPosition + cameraToTarget * ((cameraToTarget.Length() - distance) / cameraToTarget.Length());

            // Scales the near plane by the same ratio as the distance; in the example above it
            // becomes 0.4 times NearDistance.
            cameraProperty.Camera.NearPlaneDistance = cameraProperty.Property.NearDistance * distance / cameraToTarget.Length();

            Log.Info(Scene3DOption.LogTag, $"{cameraProperty.Camera.Name} targetX:{target.X} Y:{target.Y}, camera X:{newCameraPosition.X},Y:{newCameraPosition.Y},Z:{newCameraPosition.Z}, animation:{enableAnimation}");

            moveTo(cameraProperty.Camera, newCameraPosition, enableAnimation);
        }

        /// <summary>
        /// Resets to home level -1, except when the selected camera's home is too close; then level
        /// 0 is the outermost level allowed.
        /// </summary>
        private void resetZoomLevel()
        {
            currentZoomLevel = -1;

            if (cameraProperties.TryGetValue(sceneView.GetSelectedCamera().Name, out CameraProperty cp) && cp.IsCloserThanMinimumZoomDistance)
            {
                currentZoomLevel = 0;
            }
        }

        /// <summary>
        /// Switches immediately, with no transition and no repositioning.
        /// </summary>
        public void SelectTopCamera()
        {
            sceneView.SelectCamera(topViewCameraName);
        }

        public void SelectPerspCamera()
        {
            sceneView.SelectCamera(perspViewCameraName);
        }

        public bool IsTopViewCamera()
        {
            return sceneView.GetSelectedCamera().Name.Equals(topViewCameraName);
        }

        /// <summary>
        /// The array reference is kept. Distances are computed now if MapProperty is set, otherwise
        /// on the next ResetCamera.
        /// </summary>
        public void SetZoomLevels(int[] iconSizeInPixels)
        {
            Log.Info(Scene3DOption.LogTag, $"Set {iconSizeInPixels.Length} ZoomLevels");
            zoomLevelDesiredPixels = iconSizeInPixels;
            if (mapModelProperty != null)
            {
                updateZoomProperties();
            }
        }

        /// <summary>
        /// Focuses on the bounding-box centre; MapProperty must be set.
        /// </summary>
        public void ZoomIn()
        {
            var mapCenter = (mapModelProperty.BoundingBoxMax + mapModelProperty.BoundingBoxMin) * 0.5f;
            ZoomIn(mapCenter.X, mapCenter.Y);
        }

        /// <summary>
        /// Example: with three levels, level 2 refuses, while level -1 moves to level 0.
        /// </summary>
        public void ZoomIn(float x, float y)
        {
            if (currentZoomLevel >= zoomProperties.Count - 1)
            {
                Log.Info(Scene3DOption.LogTag, $"Can't zoom in more");
                return;
            }

            currentZoomLevel++;
            lastFocusedPositionX = x;
            lastFocusedPositionY = y;
            setCurrentCameraPositionAsZoomLevel(true);
        }

        public void ZoomOut()
        {
            var mapCenter = (mapModelProperty.BoundingBoxMax + mapModelProperty.BoundingBoxMin) * 0.5f;
            ZoomOut(mapCenter.X, mapCenter.Y);
        }

        /// <summary>
        /// Stops at -1. It also stops at 0 when the selected camera is too close, since its home
        /// position is not allowed.
        /// </summary>
        public void ZoomOut(float x, float y)
        {
            if (currentZoomLevel <= -1)
            {
                Log.Info(Scene3DOption.LogTag, $"Can't zoom out more");
                return;
            }

            if (currentZoomLevel == 0 && cameraProperties.TryGetValue(sceneView.GetSelectedCamera().Name, out CameraProperty cp) && cp.IsCloserThanMinimumZoomDistance)
            {
                Log.Info(Scene3DOption.LogTag, $"Can't zoom out because initial camera was closer than minimum zoom distance");
                return;
            }

            currentZoomLevel--;
            lastFocusedPositionX = x;
            lastFocusedPositionY = y;
            setCurrentCameraPositionAsZoomLevel(true);
        }

        /// <summary>
        /// Keeps the zoom level. At level -1 the pivot is stored, but the camera returns to its
        /// home, which ignores the pivot.
        /// </summary>
        public void MovePivot(float x, float y)
        {
            lastFocusedPositionX = x;
            lastFocusedPositionY = y;
            setCurrentCameraPositionAsZoomLevel(true);
        }

        /// <summary>
        /// Exceptions from the move are logged and not rethrown.
        /// </summary>
        private void moveTo(Camera camera, Position position, bool enableAnimation)
        {
            Log.Info(Scene3DOption.LogTag, $"{camera.Name} Camera move to X:{position.X}, Y:{position.Y}, Z:{position.Z}");
            try
            {
                if (enableAnimation)
                {
                    moveAnimation.Clear();
                    moveAnimation.AnimateTo(camera, "Position", position);
                    moveAnimation.Play();
                }
                else
                {
                    camera.Position = position;
                }
            }
            catch (Exception e)
            {
                Log.Error(Scene3DOption.LogTag, e.ToString());
            }
        }

        /// <summary>
        /// Applies the converter's placement to the live camera. The orientation composes a 180°
        /// turn about the Y axis with the converter's axis-angle rotation. Vertical projection
        /// makes FieldOfView the vertical angle, matching the use of view height in
        /// updateZoomProperties.
        /// </summary>
        private void initializeCamera(CameraProperty camera)
        {
            if (camera == null)
            {
                Log.Error(Scene3DOption.LogTag, "camera is null");
                return;
            }

            camera.Camera.PositionX = camera.Property.PositionX;
            camera.Camera.PositionY = camera.Property.PositionY;
            camera.Camera.PositionZ = camera.Property.PositionZ;

            camera.Camera.ProjectionMode = Camera.ProjectionModeType.Perspective;
            camera.Camera.NearPlaneDistance = camera.Property.NearDistance;
            camera.Camera.FarPlaneDistance = camera.Property.FarDistance;
            camera.Camera.Orientation = new Rotation(new Radian(new Degree(180)), Vector3.YAxis) * new Rotation(new Radian(camera.Property.OrientationAngleRadian), new Vector3(camera.Property.OrientationAxisX, camera.Property.OrientationAxisY, camera.Property.OrientationAxisZ));
            camera.Camera.ProjectionDirection = Camera.ProjectionDirectionType.Vertical;
            camera.Camera.FieldOfView = new Radian(new Degree(camera.Property.FieldOfView));

            Log.Info(Scene3DOption.LogTag, $"{camera.Camera.ProjectionDirection}, fov {camera.Property.FieldOfView}");
        }

        /// <summary>
        /// Divides width by height. An empty converter result keeps the camera's previous Property.
        /// </summary>
        private void calculateCameraView()
        {
            float aspectRatio = sceneView.SizeWidth / sceneView.SizeHeight;
            AspectRatio = aspectRatio;

            Log.Error(Scene3DOption.LogTag, $"Aspect Ratio:{aspectRatio}, width:{sceneView.SizeWidth}, height:{sceneView.SizeHeight}");

            topCameraViewOption.AspectRatio = aspectRatio;
            perspCameraViewOption.AspectRatio = aspectRatio;

            string cameraViewJsonStr = MapModelConverter.GetTopViewCamera(JsonConvert.SerializeObject(topCameraViewOption));
            Log.Info(Scene3DOption.LogTag, topViewCameraName + " cameraViewProperty : " + cameraViewJsonStr);
            if (!string.IsNullOrEmpty(cameraViewJsonStr))
            {
                if (cameraProperties.TryGetValue(topViewCameraName, out CameraProperty cp))
                {
                    cp.Property = JsonConvert.DeserializeObject<CameraViewProperty>(cameraViewJsonStr);
                }
            }

            cameraViewJsonStr = MapModelConverter.GetPerspectiveCamera(JsonConvert.SerializeObject(perspCameraViewOption));
            Log.Info(Scene3DOption.LogTag, perspViewCameraName + " cameraViewProperty : " + cameraViewJsonStr);
            if (!string.IsNullOrEmpty(cameraViewJsonStr))
            {
                if (cameraProperties.TryGetValue(perspViewCameraName, out CameraProperty cp))
                {
                    cp.Property = JsonConvert.DeserializeObject<CameraViewProperty>(cameraViewJsonStr);
                }
            }
        }

        /// <summary>
        /// Puts the camera at its home. Unless the zoom level is reset on camera change, it then
        /// re-applies the current level without animation.
        /// </summary>
        private void resetCameraPosition(CameraProperty camera)
        {
            camera.Camera.PositionX = camera.Property.PositionX;
            camera.Camera.PositionY = camera.Property.PositionY;
            camera.Camera.PositionZ = camera.Property.PositionZ;

            if (Scene3DOption.ResetZoomLevelWhenCameraChanged == false)
            {
                setCameraPositionAsZoomLevel(camera, false);
            }
        }

        /// <summary>
        /// The order is required. The converter view comes first, then camera setup, which sets the
        /// field of view. Zoom distances come next, because they read that field of view and the
        /// new home positions. The level and the move come last. A map change also forces the
        /// perspective camera and resets the level.
        /// </summary>
        public void ResetCamera(bool mapChanged = false)
        {
            Log.Info(Scene3DOption.LogTag, $"mapChanged = {mapChanged}");
            if (mapModelProperty == null)
            {
                Log.Error(Scene3DOption.LogTag, "Do nothing because map property is not set");
                return;
            }

            calculateCameraView();

            initializeCamera(cameraProperties[topViewCameraName]);
            initializeCamera(cameraProperties[perspViewCameraName]);

            updateZoomProperties();

            if (mapChanged)
            {
                sceneView.SelectCamera(perspViewCameraName);
                resetZoomLevel();
            }
            else
            {
                if (Scene3DOption.ResetZoomLevelWhenCameraChanged)
                {
                    resetZoomLevel();
                }
            }

            // The jump is not animated, so the new layout shows the camera in place at once.
            setCurrentCameraPositionAsZoomLevel(false);
        }

        /// <summary>
        /// Returns true only when the perspective camera was already selected. It returns false
        /// when a transition was started or an exception was caught.
        /// </summary>
        public bool ShowPerspViewCamera()
        {
            try
            {
                // resetZoomLevel inspects the camera still selected, which is the one being left.
                if (Scene3DOption.ResetZoomLevelWhenCameraChanged)
                {
                    resetZoomLevel();
                }

                if (cameraProperties.TryGetValue(perspViewCameraName, out CameraProperty cp))
                {
                    // The destination camera is repositioned before the transition, so the
                    // transition ends at its home or zoomed position.
                    resetCameraPosition(cp);
                }

                if (sceneView.GetSelectedCamera().Name.Equals(topViewCameraName))
                {
                    Log.Info(Scene3DOption.LogTag, "Camera transition from " + topViewCameraName + " to " + perspViewCameraName);
                    // Completion arrives through OnCameraTransitionFinished and is relayed as
                    // OnTransitionFinished.
                    sceneView.CameraTransition(perspViewCameraName, MotionProperty.MapTransitionDuration, MotionProperty.MapTransitionFunction);
                }
                else
                {
                    Log.Info(Scene3DOption.LogTag, "Skip to change, Already Perspective View");
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Log.Error(Scene3DOption.LogTag, e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Mirrors ShowPerspViewCamera with the roles swapped: true only when the top camera was
        /// already selected.
        /// </summary>
        public bool ShowTopViewCamera()
        {
            try
            {
                if (Scene3DOption.ResetZoomLevelWhenCameraChanged)
                {
                    resetZoomLevel();
                }

                if (cameraProperties.TryGetValue(topViewCameraName, out CameraProperty cp))
                {
                    resetCameraPosition(cp);
                }

                if (sceneView.GetSelectedCamera().Name.Equals(perspViewCameraName))
                {
                    Log.Info(Scene3DOption.LogTag, "Camera transition from " + perspViewCameraName + " to " + topViewCameraName);
                    sceneView.CameraTransition(topViewCameraName, MotionProperty.MapTransitionDuration, MotionProperty.MapTransitionFunction);
                }
                else
                {
                    Log.Info(Scene3DOption.LogTag, "Skip to change, Already Top View");
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Log.Error(Scene3DOption.LogTag, e.ToString());
                return false;
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Logger.Start runs before releasing the event handlers.
        /// </summary>
        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Detaches every handler attached in the constructor, so the scene view and notifications
        /// no longer call into this object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    sceneView.Relayout -= OnSceneViewUpdated;
                    sceneView.CameraTransitionFinished -= OnCameraTransitionFinished;
                    if (cameraProperties.TryGetValue(topViewCameraName, out CameraProperty topCp))
                    {
                        topCp.PositionChangedNotification.Notified -= OnPositionChangeNotified;
                    }

                    if (cameraProperties.TryGetValue(perspViewCameraName, out CameraProperty perspCp))
                    {
                        perspCp.PositionChangedNotification.Notified -= OnPositionChangeNotified;
                    }
                }

                disposedValue = true;
            }
        }
        #endregion
    }
}
