/*
 * Describes a room's floor polygon as a list of 2D vertices with a centroid for the label, a label
 * size and a fill color. These are serialized as color, vertex, centroid and labelsize. New and
 * copied planes start with the default color, and SetBorder switches between the default and the
 * no-border color.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using ZenlaLix.Common;

namespace ZenlaLix.MapData
{
    public class Plane
    {
        [JsonProperty("color")]
        public ColorSet Color { get; set; }

        [JsonProperty("vertex")]
        public List<int[]> Vertex { get; set; }

        [JsonProperty("centroid")]
        public int[] Centroid { get; set; }

        [JsonProperty("labelsize")]
        public int LabelSize { get; set; }

        /// <summary>
        /// Color is set to these objects themselves, not to copies, so changing Color.Rgb also
        /// changes this plane's default.
        /// </summary>
        [JsonIgnore]
        public readonly ColorSet defaultColor = new ColorSet("#9dbdc5", 1);

        [JsonIgnore]
        public readonly ColorSet defaultNoboarderColor = new ColorSet("#274652", 1);

        [JsonIgnore]
        private readonly string defaultTexture = "image_internal/st_3dmap_floor_colormapping.png";

        [JsonIgnore]
        public string Texture { get; set; }

        public Plane()
        {
            Init();
        }

        /// <summary>
        /// A null source gives the same state as the parameterless constructor. Otherwise vertices
        /// are copied into fresh arrays holding only their first two coordinates. The color returns
        /// to the default and Texture stays null.
        /// </summary>
        public Plane(Plane other)
        {
            if (other == null)
            {
                Init();
                return;
            }

            Vertex = other.Vertex?.ConvertAll(vertex =>
            {
                return new int[] { vertex[0], vertex[1] };
            });
            // A missing centroid becomes [0, 0] so later code can index both elements.
            Centroid = other.Centroid != null ? new int[] { other.Centroid[0], other.Centroid[1] } : new int[2];
            LabelSize = other.LabelSize;
            Color = defaultColor;
        }

        public void SetBorder(bool isBorder)
        {
            Color = isBorder ? defaultColor : defaultNoboarderColor;
        }

        private void Init()
        {
            Vertex = new List<int[]>();
            Centroid = new int[2];
            LabelSize = 1;

            Color = defaultColor;
        }

        public bool Validate()
        {
            // Two vertices is the minimum accepted; a centroid array of any length passes.
            return Vertex != null && Vertex.Count >= 2 && Centroid != null;
        }

        public void Add(int[] vx)
        {
            // Appends the array as given, with no copy or length check.
            Vertex.Add(vx);
        }

        public void Reset()
        {
            // Clears only the vertices; centroid, label size and color stay.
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
                        list.ForEach(v =>
                        {
                            builder.Append(v).Append(", ");
                        });
                        builder.Remove(builder.Length - 2, 2);
                        builder.Append("], ");
                    }
                    builder.Append("], ");
                });
                builder.Remove(builder.Length - 2, 2);
            }
            builder.Append("], Centroid:[");
            if (Centroid.IsNullOrEmpty() == false)
            {
                Centroid.ForEach(c =>
                {
                    builder.Append(c).Append(", ");
                });
                builder.Remove(builder.Length - 2, 2);
            }

            return builder.Append(string.Format("], LabelSize:{0}, Texture:{1}}}", LabelSize, Texture)).ToString();
        }
    }
}
