/*
 * Builds routine cards and picks background and switch icons for user routines.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceRoutine
    {
        public static UIJsonRoutine Data()
        {
            var json = new UIJsonRoutine();
            json.type = "VPLifestyleRoutineCard";
            // Zero overrides the tile default of 20.
            json.select_loading_time = 0;

            return json;
        }

        public static string GetMyRoutineBackground(int myRoutineIndex = 1)
        {
            // Cycles through four backgrounds: the default 1 gives 2, 3 gives 4 and 4 gives 1. C#
            // remainder keeps the dividend's sign, so an index of -1 gives 0.
            int rotationCardBgIndex = myRoutineIndex % 4 + 1;
            return ResourceHelper.GetResourcePath("routine/lifestyle_home_routine_bg_myroutine_0" + rotationCardBgIndex + ".svg");
        }

        public static string GetMySwitchIcon(bool onTag)
        {
            if (onTag == false)
            {
                return ResourceHelper.GetResourcePath("routine/lifestyle_home_routine_i_myroutine_off.svg");
            }

            return ResourceHelper.GetResourcePath("routine/lifestyle_home_routine_i_myroutine_on.svg");
        }
    }
}
