/*
 * Holds one ambient banner's display texts, action fields and image URLs, and renders its QR URL
 * into a PNG file while being constructed. The constructor copies every argument into a property,
 * turns an empty action content type into "none", and then calls TryGenerateQRCodeImage. Its bool
 * result is not kept, so a missing or failed QR image shows only as an empty
 * BannerQRCodeImagePath.
 */
using System;
using System.IO;
using Tizen.Multimedia.Vision;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientBanner
    {
        public string BannerId { get; set; }
        public int BannerOrder { get; set; }
        public string BannerType { get; set; }
        public string BannerName { get; set; }
        public string BannerSubName { get; set; }
        public string BannerDescription { get; set; }
        public string BannerButtonLabelText { get; set; }
        public string BannerActionCommand { get; set; }
        public string BannerActionContentType { get; set; }
        public string BannerActionId { get; set; }
        public string BannerActionMode { get; set; }
        public string BannerThumbnailUrl { get; set; }
        public string BannerThumbnailRTLUrl { get; set; }
        public string BannerQRCodeUrl { get; set; }
        public string BannerQRCodeImagePath { get; set; }

        public AmbientBanner(string id, int order, string type,
            string name, string subname, string des, string btn_label,
            string actionCMD, string actionContentType, string actionId, string actionMode,
            string thumbUrl, string thumbRTLUrl, string qrUrl)
        {
            this.BannerId = id;
            this.BannerOrder = order;
            this.BannerType = type;
            this.BannerName = name;
            this.BannerSubName = subname;
            this.BannerDescription = des;
            this.BannerButtonLabelText = btn_label;
            this.BannerActionCommand = actionCMD;
            // A null or empty content type becomes "none", so this constructor never leaves
            // BannerActionContentType null or empty.
            this.BannerActionContentType = string.IsNullOrEmpty(actionContentType) ? "none" : actionContentType;
            this.BannerActionId = actionId;
            this.BannerActionMode = actionMode;
            this.BannerThumbnailUrl = thumbUrl;
            this.BannerThumbnailRTLUrl = thumbRTLUrl;
            this.BannerQRCodeUrl = qrUrl;

            // QR generation runs only after every other property is set, and its out path is
            // stored whatever the outcome: a real file path on success, an empty string on
            // failure.
            TryGenerateQRCodeImage(id, qrUrl, out string qrImgPath);
            this.BannerQRCodeImagePath = qrImgPath;
        }

        /// <summary>
        /// Returns true with the PNG path when the platform barcode generator finishes without
        /// throwing. For example, id "b1" gives Config.Path.SharedTrusted + "qr_b1" for the
        /// generator and the same name plus ".png" as the stored path.
        /// </summary>
        private bool TryGenerateQRCodeImage(string id, string qrUrl, out string qrImgPath)
        {
            bool ret = true;

            try
            {
                // Throwing here sends an empty URL through the same catch as a generator failure,
                // which sets the path to empty and the result to false.
                if (string.IsNullOrEmpty(qrUrl))
                {
                    throw new Exception("QR url is null or empty.");
                }

                // The generator appends the extension of the Png format it is asked for, so the
                // stored path ends in .png while the generator gets the name without it.
                string qrImgName = Config.Path.SharedTrusted + "qr_" + id;
                qrImgPath = qrImgName + ".png";

                // Encodes the URL as UTF-8 with medium error correction and QR version 5.
                QrConfiguration qrConfiguration = new QrConfiguration(QrMode.Utf8, ErrorCorrectionLevel.Medium, 5);
                // The image is 280 by 280 pixels, and its file name depends only on the banner id,
                // so banners with the same id share one file name.
                BarcodeImageConfiguration barcodeImageConfiguration = new BarcodeImageConfiguration(280, 280, qrImgName, BarcodeImageFormat.Png);
                BarcodeGenerator.GenerateImage(qrUrl, qrConfiguration, barcodeImageConfiguration);
            }
            catch (Exception ex)
            {
                ArtLog.E.Invoke(ex.Message);
                // The out parameter must be assigned on every path; on failure it is empty, and
                // the constructor stores it as it is.
                qrImgPath = string.Empty;
                ret = false;
            }

            ArtLog.E.Invoke($"Generate [{id}] QRCode image. Succeed? {ret} , QR url : {qrUrl} , Image path : {qrImgPath}");

            return ret;
        }
    }
}
