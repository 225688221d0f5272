/*
 * Declares a sender-plus-arguments delegate whose arguments type, PreviewEventArgs, comes from
 * Tizen.Multimedia.
 */
using Tizen.Multimedia;

namespace com.quavilor.tv.CameraLauncher
{
    public delegate void PreviewEventDelegate(object sender, PreviewEventArgs e);
}
