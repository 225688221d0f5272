/*
 * Data classes for deserializing a routine list response with Json.NET, with the status in
 * rsp.stat and the routines in rsp.routines. Each routine carries its order, texts, image URLs for
 * TV, TV thumbnail and mobile, a start and end time, an interval, a last-modified string and an
 * array of sub items. Each sub item has its own detail and image URLs. Each of the LastModified
 * classes repeats the keys of the URL class beside it, one value per image key.
 */
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    // For JsonConvert.DeserializeObject : https://json2csharp.com/
    class RoutinePresetPlacementObject
    {
        public Rsp rsp;

        public class Rsp
        {
            public string stat;
            /// <summary>
            /// Json.NET fills fields by JSON key name, so a field renamed here is left at its
            /// default.
            /// </summary>
            public RoutineList[] routines;

            public class RoutineList
            {
                public int routine_order;
                public string routine_id;
                public string routine_name;
                public string routine_description;
                public string routine_description_detail;
                public RoutineImageUrl routine_img_url;
                public RoutineImageUrlLastModified routine_img_url_last_modified;
                public string start_time;
                public string end_time;
                public int interval;
                /// <summary>
                /// Kept as a string here, whereas AmbientServerGetMyRoutine reads last_modified
                /// from its own response as a DateTime.
                /// </summary>
                public string last_modified;
                /// <summary>
                /// Each sub item names content by item_type and item_id, with item_order giving its
                /// place in the routine.
                /// </summary>
                public SubItem[] sub_items;

                public class RoutineImageUrl
                {
                    public string tv;
                    public string tv_thumbnail;
                    public string mobile;
                }

                public class RoutineImageUrlLastModified
                {
                    public string tv;
                    public string tv_thumbnail;
                    public string mobile;
                }

                public class SubItem
                {
                    public int item_order;
                    public string item_type;
                    public string item_id;
                    /// <summary>
                    /// The same kind of attribute string list that AmbientServerGetPlacement reads
                    /// from item_attribute_list.
                    /// </summary>
                    public string[] item_attribute_list;
                    public ItemDetail item_detail;

                    public class ItemDetail
                    {
                        public string item_name;
                        public string item_artist_name;
                        public string item_version;
                        public string item_layout_url;
                        public string item_layout_url_last_modified;
                        /// <summary>
                        /// ImageUrl and ItemUrlLastModified share the same keys, so each image URL
                        /// can be paired with its modification value by name.
                        /// </summary>
                        public ImageUrl image_url;
                        public ItemUrlLastModified item_url_last_modified;

                        public class ImageUrl
                        {
                            public string icon_waiting;
                            public string icon_package;
                            public string bg;
                            public string screenshot1;
                            public string icon;
                            public string mobile;
                            public string screenshot4;
                            public string screenshot3;
                            public string screenshot2;
                            public string mobile2;
                            public string icon_r;
                            public string logo;
                            public string icon_package2;
                        }

                        public class ItemUrlLastModified
                        {
                            public string icon_waiting;
                            public string icon_package;
                            public string bg;
                            public string screenshot1;
                            public string icon;
                            public string mobile;
                            public string screenshot4;
                            public string screenshot3;
                            public string screenshot2;
                            public string mobile2;
                            public string icon_r;
                            public string logo;
                            public string icon_package2;
                        }
                    }
                }
            }
        }
    }
}
