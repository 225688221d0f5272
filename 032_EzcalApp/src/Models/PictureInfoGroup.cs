/*
 * Models picture settings as JSON. PictureInfoGroup holds one PictureInfoItem for SDR and one for
 * HDR, and its Dump logs each item under a banner that names the group. PictureInfoItem holds the
 * settings captured for one range, from mode and tone to white balance arrays and RGB values, and
 * its Dump writes them field by field, skipping null nested objects. Rect is a separate, plain
 * holder of four integers.
 */
using Newtonsoft.Json;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;
using EzcalApp.ExternalLib.AVOC;
using EzcalApp.Helpers;

namespace EzcalApp.Models
{
    internal class PictureInfoGroup
    {
        /// <summary>
        /// Either item may be null, and Dump checks both before using them.
        /// </summary>
        [JsonProperty("SDR")]
        public PictureInfoItem SDR;

        [JsonProperty("HDR")]
        public PictureInfoItem HDR;

        public PictureInfoGroup()
        {
        }

        public PictureInfoGroup(PictureInfoItem SDR, PictureInfoItem HDR)
        {
            this.SDR = SDR;
            this.HDR = HDR;
        }

        /// <summary>
        /// The SDR banner is always printed, even when SDR is null, whereas the HDR banner and
        /// items appear only when HDR is set. For example, a group with SDR null and HDR set logs
        /// an empty SDR section followed by the HDR one.
        /// </summary>
        public void Dump(string groupName)
        {
            FSLogger.Error("==================================");
            FSLogger.Error(groupName + " SDR PICTURE INFO");
            FSLogger.Error("==================================");

            if (SDR != null)
            {
                SDR.Dump();
            }

            if (HDR != null)
            {
                FSLogger.Error("==================================");
                FSLogger.Error(groupName + " HDR PICTURE INFO");
                FSLogger.Error("==================================");

                if (HDR != null)
                {
                    HDR.Dump();
                }
            }
        }
    };

    internal class PictureInfoItem
    {
        [JsonProperty("calibrationStatus")]
        public string calibrationStatus;

        [JsonProperty("pictureMode")]
        public LibavocEnum.AvocPictureModee pictureMode;

        [JsonProperty("colorTone")]
        public LibavocEnum.AvocColorToneModee colorTone;

        [JsonProperty("backlight")]
        public int backlight;

        [JsonProperty("brightness")]
        public int brightness;

        [JsonProperty("contrast")]
        public int contrast;

        [JsonProperty("sharpness")]
        public int sharpness;

        [JsonProperty("localDimming")]
        public string localDimming;

        [JsonProperty("gammaType")]
        public string gammaType;

        [JsonProperty("hdrToneMapping")]
        public bool hdrToneMapping;

        [JsonProperty("pictureClarity")]
        public string pictureClarity;

        [JsonProperty("whiteBalance2P")]
        public WhiteBalance2P whiteBalance2P;

        [JsonProperty("whiteBalance20POnOff")]
        public bool whiteBalance20POnOff;

        [JsonProperty("whiteBalance20P")]
        public WhiteBalance20P[] whiteBalance20P;

        /// <summary>
        /// The key is spelled colorTemperture, so incoming JSON must use that exact spelling for
        /// this field to bind.
        /// </summary>
        [JsonProperty("colorTemperture")]
        public int colorTemperture;
        
        [JsonProperty("pictureEnhancer")]
        public int pictureEnhancer;

        /// <summary>
        /// The JSON key is colorSpace while the field is colorspace; the attribute links the two.
        /// </summary>
        [JsonProperty("colorSpace")]
        public avoc_detail_color_space_e colorspace;

        [JsonProperty("colorRGB")]
        public RGB[] colorRGB;

        [JsonProperty("source")]
        public Source source;

        public PictureInfoItem()
        {
        }

        /// <summary>
        /// Parameter order differs from field order in two places: whiteBalance20P comes before
        /// whiteBalance20POnOff, and pictureEnhancer comes before colorTemperture. Both of the
        /// latter are int, so swapped arguments compile without error.
        /// </summary>
        public PictureInfoItem(string calibrationStatus, LibavocEnum.AvocPictureModee pictureMode, LibavocEnum.AvocColorToneModee colorTone,
            int backlight, int brightness, int contrast, int sharpness, string localDimming, string gammaType,
            bool hdrToneMapping, string pictureClarity, WhiteBalance2P whiteBalance2P, WhiteBalance20P[] whiteBalance20P, bool whiteBalance20POnOff,
            int pictureEnhancer, int colorTemperture, avoc_detail_color_space_e colorspace, RGB[] colorRGB, Source source)
        {
            this.calibrationStatus = calibrationStatus;
            this.pictureMode = pictureMode;
            this.colorTone = colorTone;
            this.backlight = backlight;
            this.brightness = brightness;
            this.contrast = contrast;
            this.sharpness = sharpness;
            this.localDimming = localDimming;
            this.gammaType = gammaType;
            this.hdrToneMapping = hdrToneMapping;
            this.pictureClarity = pictureClarity;
            this.whiteBalance2P = whiteBalance2P;
            this.whiteBalance20P = whiteBalance20P;
            this.whiteBalance20POnOff = whiteBalance20POnOff;
            this.pictureEnhancer = pictureEnhancer;
            this.colorTemperture = colorTemperture;
            this.colorspace = colorspace;
            this.colorRGB = colorRGB;
            this.source = source;
        }

        public void Dump()
        {
            FSLogger.Error("[PictureInfoItem] calibrationStatus: " + this.calibrationStatus);
            // Picture mode and color tone are logged through ConvertHelper's string conversions
            // rather than as raw values. The other fields use ToString or interpolation, and null
            // string fields appear as empty text.
            FSLogger.Error("[PictureInfoItem] pictureMode: " + ConvertHelper.GetPictureModeString(this.pictureMode));
            FSLogger.Error($"[PictureInfoItem] source: {this.source}");

            FSLogger.Error("[PictureInfoItem] colorTone: " + ConvertHelper.GetColorToneString(this.colorTone));
            FSLogger.Error("[PictureInfoItem] backlight: " + this.backlight.ToString());
            FSLogger.Error("[PictureInfoItem] brightness: " + this.brightness.ToString());
            FSLogger.Error("[PictureInfoItem] contrast: " + this.contrast.ToString());
            FSLogger.Error($"[PictureInfoItem] sharpness: {this.sharpness}");

            FSLogger.Error("[PictureInfoItem] localDimming: " + this.localDimming);
            FSLogger.Error("[PictureInfoItem] gammaType: " + this.gammaType);
            FSLogger.Error($"[PictureInfoItem] hdrToneMapping: {this.hdrToneMapping}");
            FSLogger.Error("[PictureInfoItem] pictureClarity: " + this.pictureClarity);
            FSLogger.Error($"[PictureInfoItem] pictureEnhancer: {this.pictureEnhancer}");
            FSLogger.Error($"[PictureInfoItem] colorTemperture: {this.colorTemperture}");

            // whiteBalance2P is optional; when it is null, nothing is logged for it.
            if (this.whiteBalance2P != null)
            {
                this.whiteBalance2P.Dump();
            }

            FSLogger.Error($"[PictureInfoItem] whiteBalance20POnOff: {this.whiteBalance20POnOff}");

            // A null array is replaced by an empty one so the loop does nothing, and null elements
            // are skipped.
            foreach (var eachValue in this.whiteBalance20P ?? new WhiteBalance20P[0])
            {
                if (eachValue != null)
                {
                    eachValue.Dump();
                }
            }

            FSLogger.Error($"[PictureInfoItem] colorspace: {this.colorspace}");

            // As in the loop above, a null array or null elements are skipped.
            foreach (var eachValue in this.colorRGB ?? new RGB[0])
            {
                eachValue?.Dump();
            }
        }
    };

    /// <summary>
    /// Holds four public integers, x, y, w and h, set through the constructor in that order. Unlike
    /// the other classes here, none of its fields carries a JsonProperty attribute.
    /// </summary>
    internal class Rect
    {
        public int x;
        public int y;
        public int w;
        public int h;

        public Rect(int x, int y, int w, int h)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }
    }
}
