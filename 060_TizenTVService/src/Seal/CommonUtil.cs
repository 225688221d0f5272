/*
 * Turns reply strings into LitJson data, ints or bools, logging failures and returning null, 0 or
 * false instead of throwing. It also builds outgoing commands of the form
 * {"module":..,"func":..,"params":{..}}: CommandObject builds them as LitJson data and
 * CommandObject2 by joining strings. In both, GetCommand produces the text once the module,
 * function and parameters are set.
 */
using System;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class JsonHelper
    {
        public static JsonData ConvertJsonObject(string InJson)
        {
            if(string.IsNullOrEmpty(InJson)) {
                SealLogger.E("InJson empty");
                return null;
            }

            try{
                // The literal "csf_fail" is not JSON, so it is mapped to an object
                // {"return_ecode":1}; callers then get a failure code rather than null.
                if(InJson == "csf_fail")
                {
                    JsonData jsonData = new JsonData();
                    jsonData["return_ecode"] = 1;
                    return jsonData;
                }
                JsonData obj = JsonMapper.ToObject(InJson);
                return obj;
            }
            catch(Exception ex) {
                SealLogger.E("JsonHelper parse failed. \n" + ex);
                return null;
            }
        }
    }

    public class CommonFunc
    {
        public static int ParseToInt(String ret)
        {
            int retInt = 0;
            // Any text that is not a plain 32-bit integer gives 0, for example null, "1.5" or an
            // overflowing "3000000000". That is the same value a real "0" reply gives.
            bool retValue = Int32.TryParse(ret, out retInt);
            if(!retValue)
            {
                SealLogger.E("");
                return 0;
            }
            return retInt;
        }

        public static bool ParseToBool(String ret)
        {
            bool retBool = false;
            // Boolean.TryParse accepts only "true" or "false" in any case, with surrounding
            // spaces, so "1", "yes" and null all give false.
            bool retValue = Boolean.TryParse(ret, out retBool);
            if(!retValue)
            {
                SealLogger.E("");
                return false;
            }
            return retBool;
        }

        public static JsonData ParseToJson(String ret){
            try {
                // These four values are rejected up front, so the "csf_fail" mapping in
                // ConvertJsonObject is not reached from here, and "-1" returns null rather than a
                // number.
                if(ret == "" || ret == null || ret == "csf_fail" || ret == "-1") {
                    SealLogger.E("");
                    return null;
                }
                return JsonHelper.ConvertJsonObject(ret);
            }
            catch(Exception ex) {
                SealLogger.E("error : "+ex);
                return null;		
            }
        }
    }

    public class CommandObject
    {
        private JsonData Cmd;
        private JsonData Prms;

        public CommandObject()
        {
            Cmd = new JsonData();
            Prms = new JsonData();
            Prms.SetJsonType(JsonType.Object); // default none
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

        /// <summary>
        /// Replaces any earlier parameters with the parsed text. Malformed text makes JsonMapper
        /// throw here, and nothing in this method catches it.
        /// </summary>
        public void SetParameters(string InValue)
        {
            Prms = JsonMapper.ToObject(InValue);
        }

        public void SetParameters(JsonData InValue)
        {
            Prms = InValue;
        }

        public string GetCommand()
        {
            try{
                // Params are attached only at this point, so every parameter must be set before
                // this call.
                Cmd.Add("params", Prms);
                // The JSON text (the platform LitJson's ToString; the package's ToString gives
                // "JsonData object").
                return Cmd.ToJson();
            }catch(Exception e){
                SealLogger.E("JsonHelper GetCommand failed = " + e);
                return Cmd.ToString();
            }
        }
    }

    /// <summary>
    /// Each instance holds its own command; the constructor starts it empty.
    /// </summary>
    public class CommandObject2
    {
        private string Module;
        private string Func;
        private string Prm;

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
            if (Prm.Length != 0)
            {
                // The comma goes only between members, so the first parameter has none in front of
                // it.
                Prm += ",";
            }
            Prm = Prm + "\"" + InKey + "\":\"" + InValue + "\"";
        }

        public void AddParameters(string InKey, bool InValue)
        {
            if (Prm.Length != 0)
            {
                Prm += ",";
            }
            // Bools go in as quoted strings from ToString, so true becomes "True". Ints below are
            // written unquoted.
            Prm = Prm + "\"" + InKey + "\":\"" + InValue.ToString() + "\"";
        }

        public void AddParameters(string InKey, int InValue)
        {
            SealLogger.D("AddParameters - " + InKey + ", " + InValue);
            if (Prm.Length != 0)
            {
                Prm += ",";
            }
            Prm = Prm + "\"" + InKey + "\":" + InValue + "";
        }

        public void SetParameters(string InValue)
        {
            SealLogger.D("SetParameters - " + InValue);
            // Replaces all parameters added so far. The text must be the members without their
            // outer braces, because GetCommand adds the braces.
            Prm = InValue;
        }

        public string GetCommand()
        {
            // For example, module "A", func "f", AddParameters("k","v") and AddParameters("n",3)
            // give {"module":"A","func":"f","params":{"k":"v","n":3}}.
            return "{" + Module + "," + Func + ",\"params\":{"+ Prm + "}" + "}";
        }
    }
}
