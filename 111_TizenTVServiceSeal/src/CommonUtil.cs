/*
 * Turns reply strings into ints, bools or LitJson data, and builds command text shaped as
 * {"module":..,"func":..,"params":{..}}. JsonHelper parses a string, and CommonFunc wraps parsing
 * so that bad input falls back to 0, false or null after logging. CommandObject builds the command
 * as LitJson data, while CommandObject2 builds the same shape by joining strings. In both builders
 * the module, function and parameters are set first, and GetCommand is called last.
 */
using System;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class JsonHelper
    {
        public static JsonData ConvertJsonObject(string InJson)
        {
            if (string.IsNullOrEmpty(InJson))
            {
                SealLogger.E("InJson empty");
                return null;
            }

            try
            {
                JsonData ret;
                // The reply "csf_fail" is not parsed. It becomes an object with return_ecode 1, so
                // a caller gets data rather than null.
                if (InJson == "csf_fail")
                {
                    ret = new JsonData();
                    ret["return_ecode"] = 1;
                }
                else
                {
                    ret = JsonMapper.ToObject(InJson);
                }

                return ret;
            }
            catch (Exception e)
            {
                SealLogger.E("JsonHelper parse failed. \n" + e);
                return null;
            }
        }

    }

    public class CommonFunc
    {

        public static int ParseToInt(string ret)
        {
            int intRet = 0;
            // TryParse fails on null, empty, non-numeric or out-of-range text such as
            // "2147483648". That failure returns 0, which looks the same as a real "0" reply.
            bool bRes = int.TryParse(ret, out intRet);

            if (false == bRes)
            {
                SealLogger.E("");
                return 0;
            }

            return intRet;
        }

        public static bool ParseToBool(string ret)
        {
            bool bRet = false;
            // Only "true" or "false", in any letter case, parse. Text such as "1" gives false, the
            // same as a real false.
            bool bRes = Boolean.TryParse(ret, out bRet);

            if (false == bRes)
            {
                SealLogger.E("");
                return false;
            }

            return bRet;
        }

        public static JsonData ParseToJson(string ret)
        {
            try
            {
                // This check runs before ConvertJsonObject, so "csf_fail" gives null here and
                // never the return_ecode object. A reply of "-1" also counts as failure.
                if (ret == "" || ret == null || ret == "csf_fail" || ret == "-1")
                {
                    SealLogger.E("");
                    return null;
                }
                return JsonHelper.ConvertJsonObject(ret);
            }
            catch (Exception e)
            {
                SealLogger.E("error : " + e);
                return null;
            }
        }
    }

    public class CommandObject
    {
        JsonData Cmd;
        JsonData Prms;

        public CommandObject()
        {
            Cmd = new JsonData();
            Prms = new JsonData();
            // Typing Prms as an object makes GetCommand emit "params":{} even when no parameter
            // was added.
            Prms.SetJsonType(JsonType.Object);
        }

        public void Clear()
        {
            Cmd.Clear();
            Prms.Clear();
        }

        public void SetModule(string InModule)
        {
            Cmd["module"] = InModule;
        }

        public void SetFunction(string InFunc)
        {
            Cmd["func"] = InFunc;
        }

        public void AddParameters(string InKey, string InValue)
        {
            Prms.Add(InKey, InValue);
        }

        public void AddParameters(string InKey, int InValue)
        {
            Prms.Add(InKey, InValue);
        }

        public void AddParameters(string InKey, bool InValue)
        {
            Prms.Add(InKey, InValue);
        }

        public void AddParameters(string InKey, JsonData InValue)
        {
            Prms.Add(InKey, InValue);
        }

        public void SetParameters(string InValue)
        {
            // Replaces Prms entirely, so parameters added earlier are dropped.
            Prms = JsonMapper.ToObject(InValue);
        }

        public void SetParameters(JsonData InValue)
        {
            Prms = InValue;
        }

        public string GetCommand()
        {
            try
            {
                // Prms is attached to Cmd only here. If this fails, the catch still returns Cmd's
                // text as it stands.
                Cmd.Add("params", Prms);
                return Cmd.ToString();
            }
            catch (Exception e)
            {
                SealLogger.E("JsonHelper GetCommand failed = " + e);
                return Cmd.ToString();
            }
        }
    }

    public class CommandObject2
    {
        /// <summary>
        /// Each instance holds its own command; the constructor starts it empty.
        /// </summary>
        private String Module;
        private String Func;
        private String Prm;

        public CommandObject2()
        {
            Module = "";
            Func = "";
            Prm = "";
        }

        public void SetModule(string InModule)
        {
            Module = "\"module\":\"" + InModule + "\"";
        }

        public void SetFunction(string InFunc)
        {
            Func = "\"func\":\"" + InFunc + "\"";
        }

        public void AddParameters(string InKey, string InValue)
        {
            // A comma goes in only when Prm already holds a pair, giving text such as
            // "a":"1","b":"2".
            if (Prm.Length != 0) Prm += ",";
            Prm += "\"" + InKey + "\":\"" + InValue + "\"";
        }

        public void AddParameters(string InKey, bool InValue)
        {
            if (Prm.Length != 0) Prm += ",";
            // The bool is written as a quoted string from ToString, so true becomes "True".
            Prm += "\"" + InKey + "\":\"" + InValue.ToString() + "\"";
        }

        public void AddParameters(string InKey, int InValue)
        {
            SealLogger.D("AddParameters - " + InKey + ", " + InValue);
            if (Prm.Length != 0) Prm += ",";
            // Ints are written unquoted, for example "n":5.
            Prm += "\"" + InKey + "\":" + InValue + "";
        }

        public void SetParameters(string InValue)
        {
            SealLogger.D("SetParameters - " + InValue);
            // Replaces all pairs added so far. GetCommand wraps this text in braces, so it should
            // hold only the inner pairs.
            Prm = InValue;
        }

        public string GetCommand()
        {
            // For module AUL, function f and one pair appid=a, the result is
            // {"module":"AUL","func":"f","params":{"appid":"a"}}.
            return "{" + Module + "," + Func + ",\"params\":{" + Prm + "}}";
        }
    }
}
