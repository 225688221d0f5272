/*
 * Stores a room's wall outline as a list of line segments, each a list of two points, serialized
 * under vertex with an optional texture. Height, thickness and color are runtime properties that
 * JSON ignores; the JSON height, thickness and color come from private readonly fields holding 10,
 * 3 and white. New and copied walls both reset the runtime properties to those defaults.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Newtonsoft.Json;
using ZenlaLix.Common;

namespace ZenlaLix.MapData
{
    public class Wall
    {
        [JsonIgnore]
        public int Height { get; set; }
        [JsonIgnore]
        public int Thickness { get; set; }
        [JsonIgnore]
        public ColorSet Color { get; set; }

        [JsonProperty("vertex")]
        public List<List<int[]>> Vertex { get; set; }

        /// <summary>
        /// Left out of the JSON when it equals the empty string declared as its default.
        /// </summary>
        [JsonProperty("texture", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        public string Texture { get; set; }

        [JsonProperty("thickness")]
        private readonly int defaultThickness = 3;

        [JsonProperty("height")]
        private readonly int defaultHeight = 10;

        [JsonProperty("color")]
        private readonly ColorSet defaultColor = new ColorSet("#ffffff", 1);

        public Wall()
        {
            Vertex = new List<List<int[]>>();
            Color = defaultColor;
            Height = defaultHeight;
            Thickness = defaultThickness;
        }

        /// <summary>
        /// Copies each point into a fresh two-element array. A null source or vertex list gives a
        /// null Vertex, and a null segment stays null.
        /// </summary>
        public Wall(Wall other)
        {
            Vertex = other?.Vertex?.ConvertAll(vertexList =>
            {
                return vertexList?.ConvertAll(vertex =>
                {
                    return new int[] { vertex[0], vertex[1] };
                });
            });
            Color = defaultColor;
            Height = defaultHeight;
            Thickness = defaultThickness;
        }

        public bool Validate()
        {
            // A wall needs at least two segments; the segments themselves are not checked.
            return Vertex != null && Vertex.Count >= 2;
        }

        public void Add(int[] start, int[] end)
        {
            // Stores the given arrays as they are, so later changes to start or end show up in the
            // wall.
            Vertex.Add(new List<int[]> { start, end });
        }

        public void Reset()
        {
            Vertex.Clear();
        }

        public override string ToString()
        {
            var builder = new StringBuilder("{Vertex:[");
            if (Vertex.IsNullOrEmpty() == false)
            {
                Vertex.ForEach(list =>
                {
                    if (list.IsNullOrEmpty() == false)
                    {
                        builder.Append("[");
                        list.ForEach(arr =>
                        {
                            if (arr.IsNullOrEmpty() == false)
                            {
                                builder.Append("[");
                                arr.ForEach(v =>
                                {
                                    builder.Append(v).Append(", ");
                                });
                                builder.Remove(builder.Length - 2, 2);
                                builder.Append("], ");
                            }
                        });
                        builder.Remove(builder.Length - 2, 2);
                        builder.Append("], ");
                    }
                    builder.Append("], ");
                });
                builder.Remove(builder.Length - 2, 2);
            }
            builder.Append(string.Format("], Height:{0}, Texture:{1}}}", Height, Texture));
            return builder.ToString();
        }
    }
}
