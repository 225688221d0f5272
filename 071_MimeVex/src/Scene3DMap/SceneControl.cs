/*
 * Builds and tears down a 3D floor map inside a SceneView that it creates and adds to the given
 * parent view, together with a CameraControl bound to that SceneView. CreateMapView sends the map
 * string and a serialized MapConvertOption to MapModelConverter, reads the returned JSON bounding
 * box into MapModelProperty, sizes and pivots a map view from it, and loads the floor model. The
 * SceneView stays hidden until the floor model reports its resources loaded; FloormapLoaded then
 * raises OnMapLoaded and shows it. Room overlays are extra models keyed by room id, placed under
 * the same floor parent view, so CreateMapView must run before AddRoomOverlay.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.NUI;
using Tizen.NUI.Scene3D;
using Tizen.NUI.BaseComponents;
using Logger = ZenlaLix.Common.Logger;

namespace MimeVex.Scene3DMap
{
    internal class SceneControl : IDisposable
    {
        private SceneView sceneView;
        private View mapView;
        private View floorParentView;
        private Model floormap;
        /// <summary>
        /// Created on the first AddRoomOverlay call; each room id maps to at most one overlay
        /// model.
        /// </summary>
        private Dictionary<string, Model> roomOverlayModels;
        private CameraControl cameraControl;
        private MapModelProperty mapModelProperty;
        private View parentView;
        public event EventHandler OnMapLoaded;

        public SceneControl(View parentView)
        {
            // The framebuffer flag is read once here, so changing Scene3DOption.EnableFramebuffer
            // later does not affect this SceneView.
            this.sceneView = new SceneView
            {
                Size = parentView.Size,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = false,
                UseFramebuffer = Scene3DOption.EnableFramebuffer
            };
            Tizen.Log.Info(Scene3DOption.LogTag, $"sceneView pos {sceneView.PositionX}, {sceneView.PositionY}, size {sceneView.SizeWidth}, {sceneView.SizeHeight}");
            parentView.Add(sceneView);
            cameraControl = new CameraControl(sceneView);
            this.parentView = parentView;
        }

        public View CreateMapView(string mapString)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            try
            {
                // Clearing the previous map first means repeated calls replace the old floor and
                // overlays instead of stacking them, and the old ResourcesLoaded handler is
                // detached.
                DisposeMapView();

                string convertOptionString = JsonConvert.SerializeObject(new MapConvertOption());
                Tizen.Log.Info(Scene3DOption.LogTag, $"MapModelConverter start (ConvertOptions : {convertOptionString})");
                // The converter answers with a JSON scene-info string; null or empty is treated as
                // a failed conversion below.
                string sceneInfo = MapModelConverter.CreateMap(mapString, Scene3DOption.AppDirectory.SharedTrusted, convertOptionString);
                Tizen.Log.Info(Scene3DOption.LogTag, $"MapModelConverter finished (SceneInfo : {sceneInfo})");

                // These defaults stay in place when conversion or deserialization yields nothing.
                Position modelMaxPosition = new Position(0, 0, 0);
                Position modelOrigin = new Position(0, 0, 0);
                if (string.IsNullOrEmpty(sceneInfo))
                {
                    Tizen.Log.Error(Scene3DOption.LogTag, "MapModelConverter is not working.");
                    mapModelProperty = null;
                }
                else
                {
                    mapModelProperty = JsonConvert.DeserializeObject<MapModelProperty>(sceneInfo);
                    if (mapModelProperty != null)
                    {
                        // Each component is clamped to at least 1 so the pivot division below
                        // never uses a zero or fractional divisor; for example, a max of (400,
                        // 300, 0) becomes (400, 300, 1).
                        modelMaxPosition = new Position(Math.Max(1.0f, mapModelProperty.BoundingBoxMax.X),
                            Math.Max(1.0f, mapModelProperty.BoundingBoxMax.Y), Math.Max(1.0f, mapModelProperty.BoundingBoxMax.Z));
                        // Center of the bounding box; min (0, 0, 0) and max (400, 300, 0) give
                        // (200, 150, 0).
                        modelOrigin = (mapModelProperty.BoundingBoxMax + mapModelProperty.BoundingBoxMin) * 0.5f;
                    }
                }

                // The pivot is the box center scaled by the clamped size, so the example gives
                // (200, 150, 0) / (400, 300, 1) = (0.5, 0.5, 0).
                mapView = new View
                {
                    Size = new Size(modelMaxPosition.X, modelMaxPosition.Y, 0.0f),
                    PivotPoint = modelOrigin / modelMaxPosition,
                    PositionUsesPivotPoint = false
                };
                sceneView.Add(mapView);
                // Only FloormapLoaded shows the SceneView again, so when no floor model is created
                // here the scene stays hidden.
                sceneView.Hide();

                if (mapModelProperty != null && !string.IsNullOrEmpty(mapModelProperty.MapModelFilePath))
                {
                    // This parent exists only when a model path was returned; AddRoomOverlay adds
                    // to it.
                    floorParentView = new View();
                    mapView.Add(floorParentView);

                    floormap = CreateMapModel(mapModelProperty.MapModelFilePath);
                    // DisposeMapView detaches this handler before disposing the model.
                    floormap.ResourcesLoaded += FloormapLoaded;
                    floormap.SetImageBasedLightSource(Scene3DOption.AppDirectory.Resource + "image_3d/st_3dmap_ibl_image.png", Scene3DOption.AppDirectory.Resource + "image_3d/st_3dmap_ibl_image.png", 1);
                    floorParentView.Add(floormap);
                }

                cameraControl.MapProperty = mapModelProperty;
                cameraControl.ResetCamera(false);


                return mapView;
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(Scene3DOption.LogTag, ex.ToString());
                return null;
            }
        }

        private void FloormapLoaded(object sender, EventArgs e)
        {
            Tizen.Log.Info(Scene3DOption.LogTag, string.Format("floormap size : {0}, {1}\n", floormap.Size.Width, floormap.Size.Height));

            // Listeners are notified before the SceneView becomes visible.
            OnMapLoaded?.Invoke(sender, e);

            // show sceneView after floormap resource is loaded for FOUC
            sceneView.Show();
        }

        public CameraControl GetCameraControl()
        {
            return cameraControl;
        }

        /// <summary>
        /// Has no effect while no floor model is loaded.
        /// </summary>
        public void SetImageBasedLightSource(string diffuseUrl, string specularUrl, float scaleFactor)
        {
            floormap?.SetImageBasedLightSource(diffuseUrl, specularUrl, scaleFactor);
        }

        public void ShowMap()
        {
            floormap?.Show();
        }

        public void HideMap()
        {
            floormap?.Hide();
        }

        /// <summary>
        /// Used for both the floor and room overlays; the zero pivot and parent origin place the
        /// model at its parent's corner, and overlays overwrite PositionZ afterwards.
        /// </summary>
        private Model CreateMapModel(string modelPath)
        {
            Model model = new Model(modelPath)
            {
                PivotPoint = Position.Zero,
                ParentOrigin = Position.Zero,
                PositionZ = PositionZProperty.Floormap,
                PositionUsesPivotPoint = true
            };
            return model;
        }

        public bool AddRoomOverlay(string roomId, RoomOverlayFloorOption roomOption, float positionZ)
        {
            if (roomOverlayModels == null)
            {
                roomOverlayModels = new Dictionary<string, Model>();
            }
            else
            {
                // An existing overlay for the same id is removed first, even if building the new
                // one fails later.
                if (roomOverlayModels.ContainsKey(roomId))
                {
                    RemoveRoomOverlay(roomId);
                }
            }

            string serializeOption = JsonConvert.SerializeObject(roomOption);
            // The converter returns a model file path for the room built from the serialized
            // overlay option; empty means failure.
            string roomModelPath = MapModelConverter.GetRoomOverlayFloor(roomId, serializeOption);
            Tizen.Log.Info(Scene3DOption.LogTag, $"GetRoomOverlayFloor (roomModelPath : {roomModelPath})");
            if (string.IsNullOrEmpty(roomModelPath))
            {
                Tizen.Log.Error(Scene3DOption.LogTag, $"MapModelConverter failed to get create room model for {roomId}");

                return false;
            }

            Model roomModel = CreateMapModel(roomModelPath);
            roomModel.PositionZ = positionZ;
            // Relies on floorParentView having been created by CreateMapView.
            floorParentView.Add(roomModel);
            roomOverlayModels.Add(roomId, roomModel);

            return true;
        }

        /// <summary>
        /// Returns false when no overlay was added for this id.
        /// </summary>
        public bool RemoveRoomOverlay(string roomId)
        {
            if (roomOverlayModels != null && roomOverlayModels.ContainsKey(roomId))
            {
                Model removeModel = roomOverlayModels[roomId];
                floorParentView.Remove(removeModel);
                roomOverlayModels.Remove(roomId);
                Tizen.Log.Info(Scene3DOption.LogTag, $"room overlay removed {roomId}");
                return true;
            }
            else
            {
                Tizen.Log.Error(Scene3DOption.LogTag, $"Can't find room {roomId}");
                return false;
            }
        }

        /// <summary>
        /// Releases only per-map objects, children before their parents, and nulls the fields so a
        /// second call does nothing; the SceneView and camera survive for the next map.
        /// </summary>
        public void DisposeMapView()
        {
            Logger.StartTag(Scene3DOption.LogTag);

            if (roomOverlayModels != null)
            {
                foreach (var room in roomOverlayModels)
                {
                    room.Value.Dispose();
                }
                roomOverlayModels.Clear();
            }
            if (floormap != null)
            {
                floormap.ResourcesLoaded -= FloormapLoaded;
                floormap.Dispose();
                floormap = null;
            }
            if (floorParentView != null)
            {
                floorParentView.Dispose();
                floorParentView = null;
            }
            if (mapView != null)
            {
                mapView.Dispose();
                mapView = null;
            }
        }

        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        bool disposedValue = false;
        /// <summary>
        /// disposedValue makes repeated Dispose calls no-ops; with disposing false nothing is
        /// released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    DisposeMapView();
                    cameraControl?.Dispose();
                    cameraControl = null;
                    sceneView?.Dispose();
                    sceneView = null;
                    parentView = null;
                }

                disposedValue = true;
            }
        }
    }
}
