/*
 * Calls a public method by name on a target set through the instance and type fields, and returns
 * null when the call fails.
 */
using System;
using System.Reflection;

namespace Tizen.TV.Service.SAFSdk
{
    public class UtilityPlugIn : IUtilityPlugInBase
    {
        public object instance = null;
        public Type type = null;

        public void Init()
        {

        }

        public object CallAPI(string APIName, object[] param)
        {
            SAFLogger.Log("APIName = " + APIName);
            SAFLogger.Log("instance = " + instance);
            SAFLogger.Log("type = " + type);
            try
            {
                // Overloaded names make GetMethod throw; a static method ignores instance.
                MethodInfo method = type.GetMethod(APIName);
                return method.Invoke(instance, param);
            }
            catch (Exception e)
            {
                SAFLogger.E("call API error :" + e.Message);
                return null;
            }
        }
    }
}
