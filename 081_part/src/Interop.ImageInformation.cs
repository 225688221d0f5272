using System;
using System.Runtime.InteropServices;
using MediaContent = Tizen.TV.Content.MediaContent;

internal static partial class Interop
{
    /// <summary>
    /// CAPI Wrappers.
    /// </summary>
    internal static partial class ImageInformation
    {
        /// <summary>
        /// Represents class that holds ImageInformation handle
        /// </summary>
        internal sealed class SafeImageInformationHandle : SafeHandle
        {
            /// <summary>
            /// Only the marshaller fills instances, through out parameters of Clone and
            /// Interop.MediaInformation.GetImage, so every instance starts at zero. ownsHandle is
            /// true, so image_meta_destroy runs when the instance is disposed or finalized.
            /// Orientation is marshalled as the MediaContentOrientation enum in both directions.
            /// The f-number comes back as a double, while date taken, burst id, exposure time and
            /// model come back as raw native string pointers for the caller to read and free.
            /// </summary>
            public SafeImageInformationHandle() : base(IntPtr.Zero, true)
            {

            }
            /// <summary>
            /// Checks whether the handle is invalid or not
            /// </summary>
            public override bool IsInvalid
            {
                // A zero handle is never released. An instance left at zero by a failed Clone or
                // GetImage therefore owns nothing and needs no cleanup. Any nonzero value counts
                // as valid.
                get { return this.handle == IntPtr.Zero; }
            }
            /// <summary>
            /// ReleaseHandle method overriden and Destroys current handle
            /// </summary>
            /// <returns>Always true</returns>
            protected override bool ReleaseHandle()
            {
                // The raw IntPtr overload is needed because the wrapper is already marked closed
                // during ReleaseHandle and cannot be passed as a wrapper argument. UpdateToDB also
                // takes a raw IntPtr, so its caller must keep this instance alive across that
                // call.
                MediaContent.MediaContentError error = ImageInformation.Destroy(handle);
                // With the field back at zero, IsInvalid reads true and the freed address is no
                // longer handed out.
                this.SetHandle(IntPtr.Zero);
                // The release always counts as done for the runtime, which calls this method at
                // most once per instance.
                return true;
            }
        }

        /// <summary>
        /// Releases the image meta resources.
        /// </summary>
        /// <param name="media">The image handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_destroy", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Destroy(IntPtr media);

        /// <summary>
        /// Clones the image meta.
        /// </summary>
        /// <param name="dst">The clone handle</param>
        /// <param name="src">The source handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_clone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError Clone(out SafeImageInformationHandle dst, SafeImageInformationHandle src);

        /// <summary>
        /// Gets the orientation from image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="orientation">The image orientation</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_orientation", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetOrientation(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out MediaContent.MediaContentOrientation orientation);

        /// <summary>
        /// Gets the date taken from image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="dateTaken">The date taken</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_date_taken", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetDateTaken(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out IntPtr dateTaken);

        /// <summary>
        /// Gets the  burst id from image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="burstId">The burst id</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_burst_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetBurstId(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out IntPtr burstId);

        /// <summary>
        /// Gets the exposure time from image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="exposureTime">The exposure time</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_exposure_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetExposureTime(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out IntPtr exposureTime);

        /// <summary>
        /// Gets the f-number from image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="fNumber">The fnumber</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_fnumber", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetFNumber(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out double fNumber);

        /// <summary>
        /// Gets the iso from image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="iso">The iso level</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_iso", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetISO(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out int iso);

        /// <summary>
        /// Gets the model from image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="model">The model name</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_model", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetModel(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out IntPtr model);

        /// <summary>
        /// Checks whether the image is a burst shot or not
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="isBurstShot">The bool value to check is burst shot</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_is_burst_shot", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError IsBurstShot(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out bool isBurstShot);

        /// <summary>
        /// Sets the orientation for image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="orientation">The image orientation</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_set_orientation", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError SetOrientation(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, MediaContent.MediaContentOrientation orientation);

        /// <summary>
        /// Gets the media id from the image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="mediaId">The media id</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_media_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetMediaId(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out IntPtr mediaId);

        /// <summary>
        /// Gets the width from the image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="width">The return image width value</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_width", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetWidth(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out int width);

        /// <summary>
        /// Gets the height from the image meta.
        /// </summary>
        /// <param name="imageInformationHandle">The image handle</param>
        /// <param name="width">The return image height value</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE if successful, otherwise a error code is returned.</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_get_height", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError GetHeight(Interop.ImageInformation.SafeImageInformationHandle imageInformationHandle, out int width);

        /// <summary>
        /// Updates the image meta information in DB
        /// </summary>
        /// <param name="imageInformationHandle">The image meta handle</param>
        /// <returns>MEDIA_CONTENT_ERROR_NONE on success, otherwise a negative error value</returns>
        [DllImport(Interop.Libraries.MediaContent, EntryPoint = "image_meta_update_to_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaContent.MediaContentError UpdateToDB(IntPtr imageInformationHandle);
    }

}
