/*
 * Guards arguments: IfParamNullThrow throws InvalidParameterException for null and otherwise
 * returns without doing anything.
 */
namespace Tizen.TV.GarvaVel
{
    internal class ExceptionUtil
    {
        public static void IfParamNullThrow(object obj) 
        {
            if(obj == null)
            {
                throw new InvalidParameterException("parameter is null!");
            }

            return;
        }
    }
}
