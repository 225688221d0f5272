/*
 * Defines serializable structs for positions, locations, rooms and devices, together with
 * TransExp, a generic copier that builds and compiles one expression per type pair. Each struct's
 * Clone calls TransExp with the same type as source and target, which creates a new value and
 * assigns every writable property from the original. The copy is shallow: list properties such as
 * a room's vertex lists are shared between original and clone. The ToString overrides produce
 * one-line text dumps of the fields.
 */
using System;

namespace RendaVan.STMapModel.MapBuilder.MapBuilderLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// TransExp
    /// </summary>
    public static class TransExp<TIn, TOut>
    {
        /// <summary>
        /// Initialised once for each pair of type arguments, when that pair is first used, so the
        /// compile cost is paid once. If GetFunc throws, the type initialiser fails and every later
        /// use of that pair throws TypeInitializationException.
        /// </summary>
        private static readonly Func<TIn, TOut> cache = GetFunc();

        /// <summary>
        /// Builds the lambda p =&gt; new TOut { Prop = p.Prop, ... } over TOut's public properties.
        /// </summary>
        private static Func<TIn, TOut> GetFunc()
        {
            var parameterExpression = Expression.Parameter(typeof(TIn), "p");
            var memberBindingList = new List<MemberBinding>();

            foreach (var item in typeof(TOut).GetProperties())
            {
                // Read-only properties are skipped because a member binding needs a setter.
                if (!item.CanWrite)
                    continue;

                // Source properties are found by name only. If TIn has no property of that name,
                // GetProperty returns null and Expression.Property throws; a type mismatch makes
                // Bind throw.
                var property = Expression.Property(parameterExpression, typeof(TIn).GetProperty(item.Name));
                var memberBinding = Expression.Bind(item, property);
                memberBindingList.Add(memberBinding);
            }

            // Expression.New needs a parameterless constructor, which every struct has.
            var memberInitExpression = Expression.MemberInit(Expression.New(typeof(TOut)), memberBindingList.ToArray());
            var lambda = Expression.Lambda<Func<TIn, TOut>>(memberInitExpression, new ParameterExpression[] { parameterExpression });

            return lambda.Compile();
        }

        /// <summary>
        /// Applies the cached delegate; no reflection happens per call.
        /// </summary>
        public static TOut Trans(TIn tIn)
        {
            return cache(tIn);
        }
    }

    [Serializable]
    public struct Position3DInt : ICloneable
    {
        public int x { get; set; }
        public int y { get; set; }
        public int z { get; set; }

        public Position3DInt(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Position3DInt(Position3DInt src)
        {
            this.x = src.x;
            this.y = src.y;
            this.z = src.z;
        }

        public override string ToString()
        {
            return $"Position3DInt: x = {x}, y = {y}, z = {z}";
        }

        /// <summary>
        /// For this all-int struct the result equals a plain value copy, though it still goes
        /// through the compiled TransExp delegate.
        /// </summary>
        public Position3DInt Clone()
        {
            return TransExp<Position3DInt, Position3DInt>.Trans(this);
        }
        /// <summary>
        /// The explicit interface version boxes the struct returned by the typed Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }

    /// <summary>
    /// Same layout and copying as Position3DInt, without the z component.
    /// </summary>
    [Serializable]
    public struct Position2DInt : ICloneable
    {
        public int x { get; set; }
        public int y { get; set; }

        public Position2DInt(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public Position2DInt(Position2DInt src)
        {
            this.x = src.x;
            this.y = src.y;
        }

        public override string ToString()
        {
            return $"Position2DInt: x = {x}, y = {y}";
        }

        public Position2DInt Clone()
        {
            return TransExp<Position2DInt, Position2DInt>.Trans(this);
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
    [Serializable]
    public struct LocationData : ICloneable
    {
        public string locationId { get; set; }
        public string locationName { get; set; }

        public LocationData(string id, string name)
        {
            this.locationId = id;
            this.locationName = name;
        }
        public LocationData Clone()
        {
            return TransExp<LocationData, LocationData>.Trans(this);
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public override string ToString()
        {
            return $"LocationData: locationId = {locationId}, locationName = {locationName}";
        }
    }

    [Serializable]
    public struct RoomData : ICloneable
    {
        public string roomId { get; set; }
        public string roomName { get; set; }
        public bool border { get; set; }
        public bool visible { get; set; }
        public List<Position2DInt> planeVertices { get; set; }
        public string planeTexture { get; set; }
        public string planeRGB { get; set; }
        public float planeAlpha { get; set; }
        public List<List<Position2DInt>> wallVertices { get; set; }
        public int wallHeight { get; set; }
        public int wallThickness { get; set; }
        public string wallTexture { get; set; }
        public string wallRGB { get; set; }
        public float wallAlpha { get; set; }
        public int centroidX { get; set; }
        public int centroidY { get; set; }
        public int labelSize { get; set; }
        public string locationId { get; set; }

        /// <summary>
        /// Builds the plane text and the wall text by repeated concatenation, writing each wall
        /// polyline with its index and each point with its position in that polyline. Null vertex
        /// lists give empty text.
        /// </summary>
        public override string ToString()
        {
            string result1 = "";
            string result2 = "";

            if (planeVertices != null)
            {
                for (int i = 0; i < planeVertices.Count; i++)
                {
                    result1 += $" planeVertices[{i}]: x = {planeVertices[i].x}, y = {planeVertices[i].y}, ";
                }
            }

            if (wallVertices != null)
            {
                for (int i = 0; i < wallVertices.Count; i++)
                {
                    result2 += $" wallVertices[{i}]: ";

                    for (int j = 0; j < wallVertices[i].Count; j++)
                    {
                        result2 += $"[{j}] x = {wallVertices[i][j].x}, y = {wallVertices[i][j].y}, ";
                    }
                    result2 += "}";
                }

            }


            return $"RoomData: roomId = {roomId}, roomName = {roomName}, border = {border}, visible = {visible}, " +
                   $"planeVertices = {result1} planeRGB = {planeRGB}, planeAlpha = {planeAlpha}, " +
                   $"planeTexture = {planeTexture}, wallVertices = {result2}, wallHeight = {wallHeight}, " +
                   $"wallThickness = {wallThickness}, wallTexture = {wallTexture}, wallRGB = {wallRGB}, " +
                   $"wallAlpha = {wallAlpha}, centroidX = {centroidX}, centroidY = {centroidY}, lable size = {labelSize}, " +
                   $"locationId = {locationId}";
        }

        /// <summary>
        /// Shallow copy: planeVertices and wallVertices in the clone refer to the same lists as the
        /// original, so changing a list through one shows in the other.
        /// </summary>
        public RoomData Clone()
        {
            return TransExp<RoomData, RoomData>.Trans(this);
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }

    [Serializable]
    public struct DeviceData : ICloneable
    {
        public string deviceId { get; set; }
        public string deviceName { get; set; }
        public string roomId { get; set; }
        public bool visible { get; set; }
        public bool placed { get; set; }
        public string type { get; set; }
        public string alterIcon { get; set; }
        public string attribute { get; set; }
        public Position3DInt position { get; set; }
        public Position3DInt size { get; set; }
        public string locationId { get; set; }

        public override string ToString()
        {
            //Note: Removed icon info as it is device specific, this function is used to following main App deivce data if icon info is added here 
            //well the device icon will be different between main App and Map AppCore.
            //Therefore, icon information have been filtered here
            return $"DeviceData: deviceId = {deviceId}, deviceName = {deviceName}, roomId = {roomId}, visible = {visible}, placed = {placed}, type = {type}, alterIcon = {alterIcon}, " +
                   $"attribute = {attribute}, position: x = {position.x}, y = {position.y}, z = {position.z}, size: x = {size.x}, y = {size.y}, z = {size.z}, locationId = {locationId}";
        }

        /// <summary>
        /// Apart from the two Position3DInt values, which are copied as values, every property is a
        /// string or bool, so the clone shares no mutable state.
        /// </summary>
        public DeviceData Clone()
        {
            return TransExp<DeviceData, DeviceData>.Trans(this);
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
