/*
 * Internal enums naming the graph kinds and the steps CALBCAM through RESULT, with implicit values
 * counting up from 0.
 */
namespace EzcalApp.Models
{
    internal enum eGraphType
    {
        luminance = 0,
        wbGraph,
        rgbGraph,
        information,
        rgbT,
        rgbB,
        gamut,
        gamutdetail,
        gamma,
        rgb,
        deltaE,
        avg,
        coloraccuracy
    };
    internal enum eStep
    {
        CALBCAM,
        WB,
        RGB,
        RESULT
    }
}
