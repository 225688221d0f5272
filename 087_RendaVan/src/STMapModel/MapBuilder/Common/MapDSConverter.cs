/*
 * Converts between the app's room and device models and the map-side structs in both directions,
 * copying fields one by one. Integer arrays become position structs and back: one vertex list for
 * a room's plane, and a list of such lists for its walls. A device room id equal to the location
 * id is carried as an empty string on the map side and restored to the location id on the way
 * back. Coordinate arrays are indexed directly, so they need at least two or three elements for
 * the 2D or 3D conversions.
 */
using RendaVan.STMapModel.MapBuilder.MapBuilderLib;
using ZenlaLix.AppCoreData;
using System.Collections.Generic;
using ZenlaLix.Common;
using ZenlaLix.MapData;
using Logger = Tizen.Log;

namespace RendaVan.STMapModel.MapBuilder.Common
{
    /// <summary>
    /// Utility class to convert DataStructure to related DS for map purpose
    /// </summary>
    static class MapDSConverter
    {
        #region ConvertingMethod
        /// <summary>
        /// Reads elements 0 and 1; further elements are ignored, and a shorter array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static Position2DInt ToPosition2DUnit(int[] point)
        {
            return new Position2DInt { x = point[0], y = point[1] };
        }

        public static Position3DInt ToPosition3DUnit(Unit point)
        {
            return new Position3DInt { x = point.X, y = point.Y, z = point.Z };
        }

        /// <summary>
        /// Needs at least three elements; the same holds for ToUnit on an array.
        /// </summary>
        public static Position3DInt ToPosition3DUnit(int[] point)
        {
            return new Position3DInt { x = point[0], y = point[1], z = point[2] };
        }

        // convert to be Position2DInt List
        private static List<Position2DInt> ToPosition2DUnitList(List<int[]> points)
        {
            // Converts one wall polyline; ToRoomData applies it to each list in a wall's vertex
            // lists.
            return points.ConvertAll(new System.Converter<int[], Position2DInt>(ToPosition2DUnit));
        }
        public static int[] ToIntArray(Position2DInt point)
        {
            return new int[] { point.x, point.y };
        }

        public static int[] ToIntArray(Position3DInt point)
        {
            return new int[] { point.x, point.y, point.z };
        }

        /// <summary>
        /// Scales each component down by MapConfiguration.UnitSize, but keeps the raw value when
        /// the integer quotient is zero. For a unit size of 10, 35 becomes 3, while 7, 0 and -5
        /// stay as they are, since integer division truncates toward zero. Only
        /// ToDeviceGeometry(DeviceData) uses it, for size and not for position.
        /// </summary>
        public static int[] ToIntArrayForSize(Position3DInt point)
        {
            return new int[]
            {
                point.x / MapConfiguration.UnitSize == 0 ? point.x : point.x / MapConfiguration.UnitSize,
                point.y / MapConfiguration.UnitSize == 0 ? point.y : point.y / MapConfiguration.UnitSize,
                point.z / MapConfiguration.UnitSize == 0 ? point.z : point.z / MapConfiguration.UnitSize
            };
        }

        public static int[] ToIntArray(Unit point)
        {
            return new int[] { point.X, point.Y, point.Z };
        }

        public static Unit ToUnit(Position3DInt point)
        {
            return new Unit { X = point.x, Y = point.y, Z = point.z };
        }

        public static Unit ToUnit(int[] point)
        {
            return new Unit { X = point[0], Y = point[1], Z = point[2] };
        }

        /// <summary>
        /// Converts one wall polyline back to arrays for ToRoomGeometry.
        /// </summary>
        public static List<int[]> ToIntArrayList(List<Position2DInt> points)
        {
            return points.ConvertAll(new System.Converter<Position2DInt, int[]>(ToIntArray));
        }

        /// <summary>
        /// Uses fixed drawing defaults instead of values from the room: border and visibility on,
        /// one colour for plane and wall at full alpha, wall height 10 and thickness 1. Vertex
        /// lists are null, and centroid and label size keep their zero defaults.
        /// </summary>
        public static RoomData ToRoomData(Room room)
        {
            RoomData data = new RoomData
            {
                locationId = room.LocationId,
                roomId = room.RoomId,
                roomName = room.Name,
                border = true,
                visible = true,
                planeVertices = null,
                planeTexture = "",
                planeRGB = "#3f3c37",
                planeAlpha = 1,
                wallVertices = null,
                wallHeight = 10,
                wallThickness = 1,
                wallTexture = "",
                wallRGB = "#3f3c37",
                wallAlpha = 1
            };

            return data;
        }

        /// <summary>
        /// Copies plane and wall details only when each part is present; a missing part leaves its
        /// fields at struct defaults, meaning null strings and zero numbers. The centroid array
        /// needs at least two elements.
        /// </summary>
        public static RoomData ToRoomData(RoomGeometry room)
        {
            RoomData data = new RoomData
            {
                roomId = room.RoomId,
                locationId = room.LocationId,
                roomName = room.Name,
                border = room.Border,
                visible = room.Visible,
            };

            if (room.RoomPlane is not null)
            {
                data.planeVertices = room.RoomPlane?.Vertex.ConvertAll(new System.Converter<int[], Position2DInt>(ToPosition2DUnit));
                data.planeRGB = room.RoomPlane.Color.Rgb;
                data.planeAlpha = System.Convert.ToSingle(room.RoomPlane.Color.Alpha);

                data.centroidX = room.RoomPlane.Centroid[0];
                data.centroidY = room.RoomPlane.Centroid[1];
                data.labelSize = room.RoomPlane.LabelSize;
                data.planeTexture = room.RoomPlane.Texture;
            }

            if (room.Wall is not null)
            {
                // Each inner list is one polyline of the wall, converted point by point.
                data.wallVertices = room.Wall.Vertex.ConvertAll(new System.Converter<List<int[]>, List<Position2DInt>>(ToPosition2DUnitList));
                data.wallHeight = room.Wall.Height;
                data.wallThickness = room.Wall.Thickness;
                data.wallTexture = room.Wall.Texture;
                data.wallRGB = room.Wall.Color.Rgb;
                data.wallAlpha = System.Convert.ToSingle(room.Wall.Color.Alpha);
            }

            return data;
        }

        /// <summary>
        /// A room id equal to the location id becomes empty, and attribute is always the None
        /// value. Position and size come straight from DeviceMapInfo.
        /// </summary>
        public static DeviceData ToDeviceData(Device device)
        {

            DeviceData data = new DeviceData
            {
                deviceId = device.DeviceId,
                deviceName = device.Name,
                locationId = device.LocationId,
                roomId = device.RoomId == device.LocationId ? string.Empty : device.RoomId,
                visible = device.DeviceMapInfo.Visible,
                placed = device.DeviceMapInfo.Placed,
                type = device.SubDeviceType,
                alterIcon = device.IconUrlInUIMeta,
                attribute = DeviceAttribute.None.ToString(),
                position = ToPosition3DUnit(device.DeviceMapInfo.Position),
                size = ToPosition3DUnit(device.DeviceMapInfo.Size)
            };

            return data;
        }

        /// <summary>
        /// Keeps the given attribute. Position and size are set only when both arrays are present;
        /// otherwise both stay at (0, 0, 0).
        /// </summary>
        public static DeviceData ToDeviceData(DeviceGeometry device)
        {
            DeviceData data = new DeviceData
            {
                deviceId = device.DeviceId,
                deviceName = device.Name,
                locationId = device.LocationId,
                roomId = device.RoomId == device.LocationId ? string.Empty : device.RoomId,
                visible = device.Visible,
                placed = device.Placed,
                type = device.DeviceType,
                alterIcon = device.IconUrlInUIMeta,
                attribute = device.Attribute,
            };

            if (device.Position is not null && (device.Size is not null))
            {
                data.position = ToPosition3DUnit(device.Position);
                data.size = ToPosition3DUnit(device.Size);
            }

            return data;
        }

        /// <summary>
        /// Inverse of the DeviceGeometry overload of ToDeviceData: an empty room id becomes the
        /// location id again. alterIcon fills both IconType and IconUrlInUIMeta. Position is copied
        /// as is, while size passes through ToIntArrayForSize.
        /// </summary>
        public static DeviceGeometry ToDeviceGeometry(DeviceData device)
        {
            return new DeviceGeometry
            {
                DeviceId = device.deviceId,
                Name = device.deviceName,
                LocationId = device.locationId,
                RoomId = string.IsNullOrEmpty(device.roomId) ? device.locationId : device.roomId,
                Visible = device.visible,
                Placed = device.placed,
                IconType = device.alterIcon,
                DeviceType = device.type,
                IconUrlInUIMeta = device.alterIcon,
                Attribute = device.attribute,
                Position = ToIntArray(device.position),
                Size = ToIntArrayForSize(device.size)
            };
        }

        /// <summary>
        /// Extension form for Device. Unlike ToDeviceData(Device), RoomId is copied without
        /// mapping, and IconType comes through null-conditional access, so a missing link in the
        /// icon chain gives null. IsIR is true only when the network type equals IROCFTag exactly.
        /// Position and Size are assigned only when IsValid accepts the map info.
        /// </summary>
        public static DeviceGeometry ToDeviceGeometry(this Device device)
        {
            DeviceGeometry data = new DeviceGeometry
            {
                DeviceId = device.DeviceId,
                Name = device.Name,
                RoomId = device.RoomId,
                LocationId = device.LocationId,
                Visible = device.DeviceMapInfo.Visible,
                Placed = device.DeviceMapInfo.Placed,
                IconType = device?.IconInfo?.Icons?.AnimationIcon,
                DeviceType = device.SubDeviceType,
                IconInfo = device.IconInfo,
                ActiveState = device.ActiveState,
                StateText = device.StateText,
                IconUrlInUIMeta = device.IconUrlInUIMeta,
                Attribute = DeviceAttribute.None.ToString(),
                CloudStatus = device.CloudDeviceStatus,
                DeviceControlType = device.DeviceControlType,
                ServerDpUri = device.ServerDpUri,
                InnerViewSupport = device.RefrigeratorInfo.InnerViewSupport,
                IsIR = device.CoreDeviceNetworkType == IROCFTag,
            };

            if (IsValid(device.DeviceMapInfo))
            {
                data.Position = ToIntArray(device.DeviceMapInfo.Position);
                data.Size = ToIntArray(device.DeviceMapInfo.Size);
            }

            return data;
        }

        /// <summary>
        /// Accepts map info only when it exists, position X and Y both differ from
        /// Unit.UnassignedUnitValue, and size X and Y are at least 1. Z is not checked, so a size
        /// of (1, 1, 0) passes.
        /// </summary>
        private static bool IsValid(DeviceMapInfo deviceMapInfo)
        {
            return (deviceMapInfo is not null)
                && (deviceMapInfo.Position.X != Unit.UnassignedUnitValue)
                && (deviceMapInfo.Position.Y != Unit.UnassignedUnitValue)
                && (deviceMapInfo.Size.X >= 1)
                && (deviceMapInfo.Size.Y >= 1);
        }

        /// <summary>
        /// Keeps only the placement fields, dropping ids and icon data.
        /// </summary>
        public static DeviceMapInfo ToDeviceMapInfo(DeviceGeometry device)
        {
            return new DeviceMapInfo
            {
                Visible = device.Visible,
                Placed = device.Placed,
                Position = ToUnit(device.Position),
                Size = ToUnit(device.Size),
            };
        }

        /// <summary>
        /// Same placement fields as ToDeviceMapInfo, paired with the device id.
        /// </summary>
        public static (string, DeviceMapInfo) ToIDAndDeviceMapInfo(DeviceGeometry device)
        {
            return (device.DeviceId, new DeviceMapInfo
            {
                Visible = device.Visible,
                Placed = device.Placed,
                Position = ToUnit(device.Position),
                Size = ToUnit(device.Size),
            });
        }

        /// <summary>
        /// Always builds a Plane and a Wall, even when the vertex lists are null; the
        /// null-conditional ConvertAll then leaves Vertex null. An empty room id becomes the
        /// location id, and the centroid is packed into a two-element array.
        /// </summary>
        public static RoomGeometry ToRoomGeometry(RoomData room)
        {
            RoomGeometry data = new RoomGeometry
            {
                RoomId = string.IsNullOrEmpty(room.roomId) ? room.locationId : room.roomId,
                Name = room.roomName,
                Border = room.border,
                Visible = room.visible,
                LocationId = room.locationId,
                RoomPlane = new Plane
                {
                    Vertex = room.planeVertices?.ConvertAll(new System.Converter<Position2DInt, int[]>(ToIntArray)),
                    Centroid = new int[2] { room.centroidX, room.centroidY },
                    LabelSize = room.labelSize,
                    Color = new ColorSet(room.planeRGB, room.planeAlpha),
                    Texture = room.planeTexture
                },
                Wall = new Wall
                {
                    Vertex = room.wallVertices?.ConvertAll(new System.Converter<List<Position2DInt>, List<int[]>>(ToIntArrayList)),
                    Color = new ColorSet(room.wallRGB, room.wallAlpha),
                    Height = room.wallHeight,
                    Thickness = room.wallThickness,
                    Texture = room.wallTexture,
                }
            };

            return data;
        }

        /// <summary>
        /// Extension form that copies only ids and name, leaving plane and wall unset; an empty
        /// RoomId becomes the LocationId.
        /// </summary>
        public static RoomGeometry ToRoomGeometry(this Room room)
        {
            return new RoomGeometry
            {
                LocationId = room.LocationId,
                RoomId = string.IsNullOrEmpty(room.RoomId) ? room.LocationId : room.RoomId,
                Name = room.Name,
            };
        }

        /// <summary>
        /// Compared with Device.CoreDeviceNetworkType to set IsIR in ToDeviceGeometry.
        /// </summary>
        public static readonly string IROCFTag = "IR_OCF";
    }
}
#endregion
