/*
 * ElmSharp widget whose native handle is an Evas image object. CreateHandle looks up the parent's
 * canvas with evas_object_evas_get, then adds the image to that canvas.
 */
using System;

using ElmSharp;

namespace Tizen.TV.Service.IoTPlayer
{
    internal class MediaView : EvasObject
    {
        public MediaView(EvasObject parent) : base(parent)
        {
        }
        protected override IntPtr CreateHandle(EvasObject parent)
        {
            IntPtr evas = Interop.EvasObject.evas_object_evas_get(parent);
            // The image is added to the canvas found from the parent, not nested under the parent
            // itself.
            return Interop.EvasObject.evas_object_image_add(evas);
        }
    }
}
