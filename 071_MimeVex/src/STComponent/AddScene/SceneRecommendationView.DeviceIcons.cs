using ZenlaLix.Common;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.AddScene
{
    // Written for the build: SetDataForTop calls SetDeviceIcons, which no file of the part held.
    internal partial class SceneRecommendationView
    {
        /// <summary>
        /// Fills the image row (layout_1_1_2): the scene card, the flow arrow, the screen icon and,
        /// joined by "and" icons, one icon for each kind of device the scene will run - lights,
        /// blinds and (movie scenes only, as SetDataForMiddle lists them) robot cleaners.
        /// </summary>
        private void SetDeviceIcons()
        {
            layout_1_1_2.Add(sceneCardImage);
            layout_1_1_2.Add(flowIcon);
            layout_1_1_2.Add(tvIcon);

            AddDeviceIcon(lightIcon, !Extensions.IsNullOrEmpty(lights));
            AddDeviceIcon(blindIcon, !Extensions.IsNullOrEmpty(blinds));
            AddDeviceIcon(vacuumIcon, sceneType == ZenlaLix.Enum.CreateSceneType.Movie && !Extensions.IsNullOrEmpty(robotcleaners));

            layout_1_1_2.UpdateLayout();
        }

        private void AddDeviceIcon(ImageBox icon, bool shown)
        {
            if (!shown)
            {
                return;
            }
            var andIcon = MakeAndIcon();
            disposeBag.Add(andIcon);
            layout_1_1_2.Add(andIcon);
            layout_1_1_2.Add(icon);
        }
    }
}
