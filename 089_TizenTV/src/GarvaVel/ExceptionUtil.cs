/*
 * Guards a required argument by throwing InvalidParameterException when it is null.
 */
namespace Tizen.TV.GarvaVel
{
    class ExceptionUtil
    {
        public static void IfParamNullThrow(object obj)
        {
            if (obj == null)
            {
                throw new InvalidParameterException("parameter is null!");
            }
        }
    }
}
