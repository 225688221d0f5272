// Stand-in for the TV's broadcast window control (Tizen.TV.Broadcast.TVWindowControl.TVWindowControlAPI):
// the live TV picture's video window that a canvas view places in the app's window. Nothing is shown.
namespace Tizen.TV.Broadcast.TVWindowControl
{
    public class TVWindowControlAPI : Tizen.TV.Multimedia.VideoWindowControl
    {
    }
}
