/*
 * Maps each screen scale type to the step, in units, by which a view of that scale moves
 * horizontally and vertically. Full-screen types move one unit at a time, the semi and suffixed
 * variants pair a small horizontal step with a larger vertical one, and any type not listed falls
 * back to 4 by 4.
 */
using Tizen.TV.FLUX;

namespace VisualController
{
    public static class ScreenScale
    {
        public static UnitSize GetMoveStep(ScreenScaleType type)
        {
            int xStep, yStep;

            switch(type)
            {
                case ScreenScaleType.FullScreen:
                    xStep = yStep = 1;
                    break;
                case ScreenScaleType.Step_1:
                case ScreenScaleType.Step_2:
                    xStep = yStep = 6;
                    break;
                case ScreenScaleType.Semi_Step_1_329:
                case ScreenScaleType.Semi_Step_1_219:
                // Example: a Semi_Step_1 view moves 2 units sideways and 6 units up or down per
                // step.
                case ScreenScaleType.Semi_Step_1:
                    xStep = 2;
                    yStep = 6;
                    break;
                case ScreenScaleType.Semi_FullScreen_329:
                case ScreenScaleType.Semi_FullScreen_219:
                case ScreenScaleType.Semi_FullScreen:
                    xStep = 1;
                    yStep = 6;
                    break;
                case ScreenScaleType.Step_1_329:
                case ScreenScaleType.Step_1_219:
                    xStep = 4;
                    yStep = 6;
                    break;
                case ScreenScaleType.Step_2_329:
                case ScreenScaleType.Step_2_219:
                    xStep = 2;
                    yStep = 4;
                    break;
                case ScreenScaleType.Step_3_329:
                case ScreenScaleType.Step_3_219:
                    xStep = 2;
                    yStep = 4;
                    break;
                case ScreenScaleType.FullScreen_329:
                case ScreenScaleType.FullScreen_219:
                    xStep = 1;
                    yStep = 2;
                    break;
                // Unlisted types, including Step_3 through Step_6 and the plain FullScreen_
                // variants' unsuffixed siblings, get a 4-unit step on both axes.
                default:
                    xStep = yStep = 4;
                    break;
            }
            // The UnitSize here carries step lengths, not a view size.
            return new UnitSize(xStep, yStep);
        }
    }
}
