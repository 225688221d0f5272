/*
 * Declares three libevas calls in this namespace's Interop partial: get an object's canvas, add an
 * image object to a canvas, and show an object. MediaView uses the first two to build its handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.IoTPlayer
{
    internal static partial class Interop
    {
        internal static class EvasObject
        {
            [DllImport("libevas.so.1", EntryPoint = "evas_object_image_add")]
            internal static extern IntPtr evas_object_image_add(IntPtr parent);

            [DllImport("libevas.so.1", EntryPoint = "evas_object_evas_get")]
            internal static extern IntPtr evas_object_evas_get(IntPtr obj);

            [DllImport("libevas.so.1", EntryPoint = "evas_object_show")]
            internal static extern void evas_object_show(IntPtr obj);
        }
    }
}
