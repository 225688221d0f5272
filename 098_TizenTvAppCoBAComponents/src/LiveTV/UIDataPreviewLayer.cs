/*
 * Holds the preview layer's title and separator settings, and maps its text types to strings
 * looked up through ResourceHelper.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class UIDataPreviewLayer
    {
        public string titleText = null;

        public bool useSeperator = true;
    }

    public static class ResourcePreviewLayer
    {
        public enum TextType
        {
            None = 0,
            OnNow,

            // The names the hotel and setting components (013, 011) give these.
            OnNowTitle = OnNow,
        }


        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.OnNow:
                    return ResourceHelper.Text("COM_TV_SID_ON_NOW");
            }
            // None, and any value without a case, gives null.
            return null;
        }
    }
}
