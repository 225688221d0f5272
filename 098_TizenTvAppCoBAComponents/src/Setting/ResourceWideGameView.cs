/*
 * Builds the JSON preview for the ultrawide game view setting. It holds the Off or On subtitle and
 * animation, plus a dim flag passed in by the caller.
 */
using System;

using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceWideGameView
    {

        public enum UIType
        {
            Off = 0,
            On,
        }

        public static String GetUIResources(UIType type, bool flagDim)
		{
            ResourcePreview preview = new ResourcePreview
            {
                title = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CASEP_ULTRAWIDE_GAME_VIEW),

            };

            // The dim flag is applied before the branch, so it reaches the JSON for both states.
            preview.extension.dim = flagDim;

            // Only Off takes this branch. On and any other integer cast to UIType get the On
            // subtitle and animation, so this method has no logged error path.
            if (type.Equals(UIType.Off))
            {
                preview.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
                preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_ultrawidegame_Off.json");
                preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_ultrawidegame_Off.json");
            }
            else
            {
                preview.subtitle = ResourceSettingHelper.Text("SID_ON_KR_VOICE");
                preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_ultrawidegame_On.json");
                preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_ultrawidegame_On.json");
            }

            return JsonConvert.SerializeObject(preview);
        }
    }
}
