using System;
using System.IO;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// This class contains function of Image processing. 
    /// We also resize by configured max size base on Panel Resolution. 
    /// </summary>
    class ImageProcessingControl
    {
        public ImageProcessingControl()
        {
        }

        public static ImageProcessingControl Instance { get; } = new ImageProcessingControl();

        /// <summary>
        /// Composes from an encoded buffer. errorType is None only when the shared engine returns
        /// without throwing; any exception becomes ComposeFail and is only logged, so destBuffer
        /// may be left as it was.
        /// </summary>
        internal void Compose(byte[] srcBuffer, RequestFullScreen info, ref byte[] destBuffer, out ErrorDefine.ErrorType errorType)
        {
            try
            {
                if (srcBuffer == null)
                {
                    ArtLog.E("srcBuffer is null");
                    errorType = ErrorDefine.ErrorType.InvalidParam;
                    return;
                }
                ArtLog.E($"(buffer) [{info.RotationInfo}] filter:{info.Content.PhotoFilter}, Matte:{info.Content.MatteType},PortraitMatteType:{info.Content.PortraitMatteType}, ContentID:{info.Content.ContentID}, CategoryID:{info.Category?.CategoryID}");
                // Portrait and PortraitReverse use the portrait matte setting; every other
                // rotation state uses the landscape one. This rule must stay the same as the one
                // in GetComposeMode, or the matte and the output size can disagree.
                string matteID = (info.RotationInfo == PanelInfo.RotationState.Portrait || info.RotationInfo == PanelInfo.RotationState.PortraitReverse) ? info.Content.PortraitMatteType : info.Content.MatteType;
                MatteControl.Instance.GetMatteInfo(matteID, out MatteInfo matteInfo);

                // An empty path tells the engine to read from srcBuffer instead of a file.
                Compose(srcBuffer, String.Empty, matteInfo.MatteType, matteInfo.MatteColor, info.Content.PhotoFilter, ref destBuffer, info.RotationInfo);
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message.ToString());
                errorType = ErrorDefine.ErrorType.ComposeFail;
                return;
            }
            errorType = ErrorDefine.ErrorType.None;
        }

        /// <summary>
        /// Same flow as the buffer overload, but the source is a file. A missing file is reported
        /// as InvalidParam before any matte lookup is made.
        /// </summary>
        internal void Compose(string imagePath, RequestFullScreen info, ref byte[] destBuffer, out ErrorDefine.ErrorType errorType)
        {
            try
            {
                // File.Exists returns false for a null path, so this checks the path only once
                // before the engine is called.
                if (imagePath == null || (!File.Exists(imagePath)))
                {
                    ArtLog.E("imagePath is null");
                    errorType = ErrorDefine.ErrorType.InvalidParam;
                    return;
                }
                ArtLog.E("(path) filter:" + info.Content.PhotoFilter + ", Matte:" + info.Content.MatteType + ",PortraitMatteType:" + info.Content.PortraitMatteType + ", ContentID:" + info.Content.ContentID + ", CategoryID:" + info.Category?.CategoryID);
                string matteID = (info.RotationInfo == PanelInfo.RotationState.Portrait || info.RotationInfo == PanelInfo.RotationState.PortraitReverse) ? info.Content.PortraitMatteType : info.Content.MatteType;
                MatteControl.Instance.GetMatteInfo(matteID, out MatteInfo matteInfo);

                // A null buffer together with a path makes the engine read from the file.
                Compose(null, imagePath, matteInfo.MatteType, matteInfo.MatteColor, info.Content.PhotoFilter, ref destBuffer, info.RotationInfo);
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message.ToString());
                errorType = ErrorDefine.ErrorType.ComposeFail;
                return;
            }
            errorType = ErrorDefine.ErrorType.None;
        }

        public void Compose(byte[] srcBuffer, string imagePath, MatteType matteType, MatteColor matteColor, string filter, ref byte[] destBuffer, PanelInfo.RotationState rotationState)
        {
            ImageProcessing.Instance.Compose(srcBuffer, imagePath, matteType, matteColor, filter, ref destBuffer, GetComposeMode(rotationState));
        }

        /// <summary>
        /// The output size of the blurred background follows the panel resolution and the rotation,
        /// chosen through GetComposeMode.
        /// </summary>
        public bool ApplyGaussianBlurEffect(string imagePath, MatteType matteType, MatteColor matteColor, out BufferInfo bufferInfo, PanelInfo.RotationState rotationState)
        {
            return ImageProcessing.Instance.ApplyGaussianBlurEffect(imagePath, matteType, matteColor, out bufferInfo, GetComposeMode(rotationState));
        }

        /// <summary>
        /// Unlike the overload above, the caller gives an explicit target size, so the panel
        /// resolution is not used.
        /// </summary>
        public bool ApplyGaussianBlurEffect(string imagePath, int width, int height, out int size, out byte[] rawBuffer)
        {
            return ImageProcessing.Instance.ApplyGaussianBlurEffect(imagePath, width, height, out size, out rawBuffer);
        }

        /// <summary>
        /// Get raw image buffer that is resized up to max width and height
        /// </summary>
        /// <param name="buffer">and encoded image buffer</param>
        /// <param name="png">if buffer is png image</param>
        /// <param name="maxWidth">resize max width</param>
        /// <param name="maxHeight">resize max height</param>
        /// <param name="width">image width</param>
        /// <param name="height">image height</param>
        /// <param name="channel">bitmap bytes per pixel</param>
        /// <param name="rawBuffer">raw image buffer</param>
        public bool GetImageRawBuffer(byte[] buffer, bool png, int maxWidth, int maxHeight, out int width, out int height, out int channel, out byte[] rawBuffer)
        {
            return ImageProcessing.Instance.GetImageRawBuffer(buffer, png, maxWidth, maxHeight, out width, out height, out channel, out rawBuffer);
        }

        /// <summary>
        /// Get raw image buffer that is resized up to max width and height
        /// </summary>
        /// <param name="path">image path</param>
        /// <param name="png">is png image</param>
        /// <param name="maxWidth">max width</param>
        /// <param name="maxHeight">max height</param>
        /// <param name="width">oreiginal image width</param>
        /// <param name="height">original image height</param>
        /// <param name="channel">bitmap bytes per pixel</param>
        /// <param name="rawBuffer">raw image buffer</param>
        public bool GetImageRawBuffer(string path, bool png, int maxWidth, int maxHeight, out int width, out int height, out int channel, out byte[] rawBuffer)
        {
            return ImageProcessing.Instance.GetImageRawBuffer(path, png, maxWidth, maxHeight, out width, out height, out channel, out rawBuffer);
        }

        /// <summary>
        /// Reads width * height pixels from unmanaged memory at buffer; the caller must keep that
        /// memory valid for the whole call.
        /// </summary>
        public void ConvertFromRGBAtoBGR(IntPtr buffer, int width, int height, out byte[] outBuffer)
        {
            ImageProcessing.Instance.ConvertFromRGBAtoBGR(buffer, width, height, out outBuffer);
        }

        /// <summary>
        /// Converts in place, so the caller's buffer is overwritten.
        /// </summary>
        public void ConvertFromRGBtoBGR(IntPtr buffer, int width, int height)
        {
            ImageProcessing.Instance.ConvertFromRGBtoBGR(buffer, width, height);
        }

        /// <summary>
        /// Converts in place, the reverse of ConvertFromRGBtoBGR.
        /// </summary>
        public void ConvertFromBGRtoRGB(IntPtr buffer, int width, int height)
        {
            ImageProcessing.Instance.ConvertFromBGRtoRGB(buffer, width, height);
        }

        /// <summary>
        /// Maps the panel resolution and rotation to an output size. For example, a UHD panel in
        /// Portrait gives Resized2160, and in landscape gives Resized3840. Any other resolution
        /// gives ComposeMode.None.
        /// </summary>
        internal ComposeMode GetComposeMode(PanelInfo.RotationState rotationState)
        {
            ComposeMode composeMode = ComposeMode.None;

            // The result is read from the current panel state each time, so a resolution change
            // takes effect on the next call.
            if (PanelInfo.CurrentResolution == PanelInfo.Resolution.UHD)
            {
                composeMode = (rotationState == PanelInfo.RotationState.Portrait || rotationState == PanelInfo.RotationState.PortraitReverse) ? ComposeMode.Portrait_4K : ComposeMode.Landscape_4K;
            }
            else if (PanelInfo.CurrentResolution == PanelInfo.Resolution.FHD)
            {
                composeMode = (rotationState == PanelInfo.RotationState.Portrait || rotationState == PanelInfo.RotationState.PortraitReverse) ? ComposeMode.Portrait_2K : ComposeMode.Landscape_2K;
            }

            ArtLog.E($"ComposeMode: {composeMode}");

            return composeMode;
        }

        internal bool ProcessMobileMyPhotoImage(string srcPath, string imagePath, string smallThumbnailPath, string matteID, string fileType, out int width, out int height)
        {
            // The out parameters are set to zero first so they have a defined value here; the
            // engine call below then assigns them.
            height = width = 0;

            // The last argument, true, is the only difference from calling the engine directly.
            // The method name says Mobile, but the engine method it calls is named
            // ProcessingMyPhotoImage.
            return ImageProcessing.Instance.ProcessingMyPhotoImage(srcPath, imagePath, smallThumbnailPath, matteID, fileType, out width, out height, true);
        }
    }

    /// <summary>
    /// This exception class provides extended information about the cause of exceptions in this library.
    /// </summary>
    public class ImageProcessingException : Exception
    {
        /// <summary>
        /// It provides the default constructor.
        /// </summary>
        public ImageProcessingException()
        {
        }

        /// <summary>
        /// It provides the constructor with a cause message.
        /// </summary>
        /// <param name="message">The information associated with a cause.</param>
        public ImageProcessingException(string message) : base(message)
        {
        }

        /// <summary>
        /// It provides the constructor with cause message and inner exception.
        /// </summary>
        /// <param name="message">The information associated with a cause.</param>
        /// <param name="inner">Causes a reference to the original exception.</param>
        public ImageProcessingException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Holds a raw pixel buffer together with its size. Nothing here checks that Size matches
    /// Buffer.Length or the width and height.
    /// </summary>
    public class BufferInfo
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int Size { get; set; }
        public byte[] Buffer { get; set; }

        public BufferInfo(int width = 0, int height = 0, int size = 0, byte[] buffer = null)
        {
            Width = width;
            Height = height;
            Size = size;
            Buffer = buffer;
        }
    }
}
