using Tizen.NUI;

namespace SmartThingsPartialApp.Style
{
    /// <summary>
    /// Holds shared popup styling values; the class has no state of its own.
    /// </summary>
    public class Popup
   {
       /// <summary>
       /// Constructor
       /// </summary>
       public Popup()
       {
       }

       /// <summary>
       /// Semi-transparent black background color
       /// </summary>
       public static readonly Color BackgroundColor = new Color(0f, 0f, 0f, 0.5f);
   }
}
