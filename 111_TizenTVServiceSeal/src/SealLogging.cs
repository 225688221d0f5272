using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Stateless wrapper over the "Logging" module; each call is a blocking round trip and needs no
    /// init.
    /// </summary>
    public  class SealLogging
    {
        /// <summary>
        /// The send function that send UI event or other UI message to log server
        /// </summary>
        /// <param name="svrName">the special parameter: the service name</param>
        /// <param name="eventName"> the special parameter: the event Name</param>
        /// <param name="category">the special parameter: the log category</param>
        /// <param name="value"> the special parameter: the string value</param>
        /// <param name="logs"> the special parameter:the log message</param>
        /// <returns></returns>
        public static bool Send(string svrName, string eventName, string category, string value, string logs)
        {
            SealLogger.D("SealLogging - Send log");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Logging");
            cmd.SetFunction("send");
            cmd.AddParameters("serviceName", svrName);
            cmd.AddParameters("event", eventName);
            cmd.AddParameters("category", category);
            cmd.AddParameters("value", value);
            cmd.AddParameters("logs", logs);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealLogging - Send ret = " + retVal);

            // Returns the parsed reply; an unparsable reply yields whatever ParseToBool gives for
            // it, not an exception from this method.
            return CommonFunc.ParseToBool(retVal);

        }

        /// <summary>
        /// This function that return the true or false if the user has agreed with the specific policy
        /// </summary>
        /// <param name="strAgrementName">the agreement name</param>
        /// <returns></returns>
        public static bool IsAgreedWith(string strAgrementName)
        {
            SealLogger.D("SealLogging - IsAgreedWith strAgrementName = " + strAgrementName);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Logging");
            cmd.SetFunction("IsAgreedWith");
            // The parameter key keeps the same spelling as the argument name, which is what the
            // service receives.
            cmd.AddParameters("strAgrementName", strAgrementName);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealLogging - IsAgreedWith = " + retVal);
            return CommonFunc.ParseToBool(retVal);
        }

    }
}
