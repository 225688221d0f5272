/*
 * Holds the photo list a mobile device sends for display and turns its JSON form into typed
 * objects. MobileImageInfo.Parse reads the top-level fields, then builds one MobileImageSource per
 * element of the imgsrc array. Id-type sources get a local file path under whichever base path,
 * scloud or D2D, matches the content provider value. All state lives in a MobileImageInfoData
 * struct held by value, with the source list shared by reference.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.TV.LCC.LCCPlayer.Common;
using DATA_TYPE = PhotoCommonLCC.DATA_TYPE;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
    using Log = Tizen.TV.LCC.Common.Log;

    class D2DPhotoDataType
    {
        /// <summary>
        /// Wrapper over a MobileImageInfoData; its properties read straight from the struct field,
        /// and only Parse fills that field.
        /// </summary>
        public class MobileImageInfo
        {
            /// <summary>
            /// Returns a copy of the struct, so setting fields on the result does not change this
            /// object, though the imgsrc list inside is the same instance.
            /// </summary>
            public MobileImageInfoData Data => data;
            public string ImgCP => data.ImgCP;
            /// <summary>
            /// Counts every source, including url-type ones, and gives 0 rather than throwing when
            /// no list was ever assigned.
            /// </summary>
            public int Count => data.imgsrc == null ? 0 : data.imgsrc.Count;
            public List<MobileImageSource> ImageSources => data.imgsrc;
            public string SelectedType => data.selectedType;
            public string SelectedAlbum => data.selectedAlbum;
            public string SelectedStory => data.selectedStory;
            public string UploadPath => data.uploadPath;
            public string osType => data.osType;
            /// <summary>
            /// Maps selectedType by exact, case-sensitive match; anything else yields DEFAULT,
            /// including the null left when ImgCP is not the scloud value.
            /// </summary>
            public DATA_TYPE.EPHOTO_MODE SelectedPhotoModeType
            {
                get
                {
                    switch (data.selectedType)
                    {
                        case "album":
                            return DATA_TYPE.EPHOTO_MODE.SCLOUD_ALBUM;
                        case "photo":
                            return DATA_TYPE.EPHOTO_MODE.SCLOUD_INDI;
                        case "story":
                            return DATA_TYPE.EPHOTO_MODE.SCLOUD_STORY;
                        default:
                            return DATA_TYPE.EPHOTO_MODE.DEFAULT;
                    }
                }

            }

            MobileImageInfoData data = new MobileImageInfoData();

            /// <summary>
            /// True for both a missing list and an empty one, so callers need not check for null
            /// first.
            /// </summary>
            public bool IsEmpty()
            {
                if (data.imgsrc == null)
                    return true;
                else if (data.imgsrc.Count < 1)
                    return true;

                return false;
            }

            public void Clear()
            {
                if (data.imgsrc != null)
                    data.imgsrc.Clear();
            }

            /// <summary>
            /// Linear search returning the first source whose imgid equals id by ordinary string
            /// equality; null when the list is empty or nothing matches.
            /// </summary>
            public MobileImageSource GetImageSource(string id)
            {
                if (IsEmpty())
                    return null;
                foreach (var source in data.imgsrc)
                {
                    if (source.imgid == id)
                    {
                        return source;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns null instead of throwing on any failure. Examples are a non-numeric imgidx,
            /// which makes Int32.Parse throw, or an imgsrc element that is not an object, which
            /// fails the JObject cast in the loop.
            /// </summary>
            public static MobileImageInfo Parse(JObject json, string photoScloudPath, string photoD2DPath)
            {
                try
                {
                    MobileImageInfo info = new MobileImageInfo();

                    // The list is created before any reading, so a parsed info never has a null
                    // imgsrc, even when the JSON lacks that key.
                    info.data.imgsrc = new List<MobileImageSource>();


                    info.data.ImgCP = GetJSONValue(json, "imgcp");
                    info.data.uploadPath = GetJSONValue(json, "uploadpath");
                    info.data.osType = GetJSONValue(json, "os_type");
                    // The selection fields are read only for scloud content, and only the one
                    // matching selectedtype, so the others stay null.
                    if (info.data.ImgCP == Define.IMGCP_SCLOUD)
                    {
                        info.data.selectedType = GetJSONValue(json, "selectedtype");
                        if (info.data.selectedType == "album")
                            info.data.selectedAlbum = GetJSONValue(json, "selectedalbum");
                        if (info.data.selectedType == "story")
                            info.data.selectedStory = GetJSONValue(json, "selectedstory");
                    }

                    info.data.imgPostType = GetJSONValue(json, "imgpostype");

                    // parse imgsrc
                    if (json["imgsrc"] != null)
                    {
                        // Picked once per call: scloud content uses the scloud base path, anything
                        // else the D2D one.
                        string photoTempPath = info.data.ImgCP == Define.IMGCP_SCLOUD ? photoScloudPath : photoD2DPath;

                        foreach (JObject jsonSource in json["imgsrc"])
                        {
                            var source = new MobileImageSource();
                            source.imgsrctype = GetJSONValue(jsonSource, "imgsrctype");
                            if (source.imgsrctype == "id")
                            {
                                source.imgid = GetJSONValue(jsonSource, "imgid");
                                // Plain concatenation with no separator added, so the base path
                                // must end with one; a base of dir/ and an imgid of a.jpg give
                                // dir/a.jpg.
                                source.imgpath = photoTempPath + source.imgid;
                            }
                            else if (source.imgsrctype == "url")
                            {
                                source.imgurl = GetJSONValue(jsonSource, "imgurl");
                            }

                            // A missing or empty imgidx becomes -1, while the region values
                            // default to 0, which the IsExist checks treat as absent.
                            source.imgidx = Int32.Parse(GetJSONValue(jsonSource, "imgidx", "-1"), CultureInfo.InvariantCulture);
                            source.imgPostType = info.data.imgPostType;
                            source.imgsx = Int32.Parse(GetJSONValue(jsonSource, "imgsx", "0"), CultureInfo.InvariantCulture);
                            source.imgsy = Int32.Parse(GetJSONValue(jsonSource, "imgsy", "0"), CultureInfo.InvariantCulture);
                            source.imgex = Int32.Parse(GetJSONValue(jsonSource, "imgex", "0"), CultureInfo.InvariantCulture);
                            source.imgey = Int32.Parse(GetJSONValue(jsonSource, "imgey", "0"), CultureInfo.InvariantCulture);
                            source.imgsx_p = Int32.Parse(GetJSONValue(jsonSource, "imgsx_p", "0"), CultureInfo.InvariantCulture);
                            source.imgsy_p = Int32.Parse(GetJSONValue(jsonSource, "imgsy_p", "0"), CultureInfo.InvariantCulture);
                            source.imgex_p = Int32.Parse(GetJSONValue(jsonSource, "imgex_p", "0"), CultureInfo.InvariantCulture);
                            source.imgey_p = Int32.Parse(GetJSONValue(jsonSource, "imgey_p", "0"), CultureInfo.InvariantCulture);

                            Log.E("Parse imgsrc Info : " + source.ToString());

                            info.data.imgsrc.Add(source);
                        }

                    }

                    return info;

                }
                catch (Exception e)
                {
                    Log.E(e.ToString());
                }

                return null;
            }

            /// <summary>
            /// Returns the token's string form, or the fallback when the key is absent, the text is
            /// empty, or reading throws.
            /// </summary>
            static string GetJSONValue(JObject json, string key, string ifNotExistValue)
            {
                try
                {
                    var value = json[key];
                    if (value == null)
                        return ifNotExistValue;

                    string strValue = value.ToString();
                    if (string.IsNullOrEmpty(strValue))
                        return ifNotExistValue;

                    return strValue;
                }
                catch (Exception e)
                {
                    Log.E(e.ToString());
                    return ifNotExistValue;
                }
            }
            /// <summary>
            /// Same lookup as the overload above with string.Empty as the fallback, so the text
            /// fields Parse reads come out empty rather than null when missing.
            /// </summary>
            static string GetJSONValue(JObject json, string key)
            {
                try
                {
                    var value = json[key];
                    if (value == null)
                        return string.Empty;

                    string strValue = value.ToString();
                    if (string.IsNullOrEmpty(strValue))
                        return string.Empty;

                    return strValue;
                }
                catch (Exception e)
                {
                    Log.E(e.ToString());
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Plain data behind MobileImageInfo; as a struct it is copied on assignment, except for
        /// the imgsrc list, which is a reference.
        /// </summary>
        [Serializable]
        public struct MobileImageInfoData
        {
            public string ImgCP;
            public string selectedType;
            public string selectedAlbum;
            public string selectedStory;
            public string imgPostType;
            public string uploadPath;
            public string osType;
            public List<MobileImageSource> imgsrc;
        }

        /// <summary>
        /// One entry of the imgsrc array. An id-type source carries imgid and the derived imgpath,
        /// a url-type one carries imgurl, and both carry a region in sx, sy, ex, ey plus a second
        /// one in the _p fields. The direct downloader copies ex and ey as width and height.
        /// </summary>
        [Serializable]
        public class MobileImageSource
        {
            public string imgsrctype;
            public string imgid;
            public string imgurl;
            public string imgpath;
            public int imgsx = 0;
            public int imgsy = 0;
            public int imgex = 0;
            public int imgey = 0;
            public int imgsx_p = 0;
            public int imgsy_p = 0;
            public int imgex_p = 0;
            public int imgey_p = 0;
            public int imgidx = 0;
            public string imgPostType;

            public bool IsExistImgPt()
            {
                // False only when all four values are zero: (0,0,0,0) gives false, while (0,0,0,5)
                // or (3,0,0,0) gives true.
                return !(this.imgsx == 0 && this.imgsy == 0 && this.imgex == 0) || this.imgey != 0;
            }

            public bool IsExistImgPortraitPt()
            {
                return !(this.imgsx_p == 0 && this.imgsy_p == 0 && this.imgex_p == 0) || this.imgey_p != 0;
            }

            /// <summary>
            /// Builds the one-line summary that Parse writes to the log for each source.
            /// </summary>
            public override string ToString()
            {
                return string.Format($"src_type[{imgsrctype}], gid[{imgid}] " +
                    $"url[{imgurl}] " +
                    $"pt[{imgsx}, {imgsy}, {imgex}, {imgey}] ") +
                    string.Format($"pt_p[{imgsx_p}, {imgsy_p}, {imgex_p}, {imgey_p}] " +
                    $"idx[{imgidx}] path[{imgpath}] postType[{imgPostType}]");
            }
        }
    }
}
