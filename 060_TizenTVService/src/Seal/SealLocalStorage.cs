/*
 * Wraps the LocalStorage module of the service reached through WebsocketConnection, with one
 * static method per storage operation, each scoped by an app ID. Every method builds a
 * CommandObject naming the module, the operation and its parameters, sends it with a blocking
 * SendSync call and logs the reply. Only GetItem hands the reply back to the caller; the other
 * methods log it and discard it, so the caller gets no failure signal from them.
 */
namespace Tizen.TV.Service.Seal {
    public class SealLocalStorage {
        public static void Init(string appID)
        {
           SealLogger.D("[SealLocalStorage]init appID = " + appID);
            CommandObject obj = new CommandObject();
            obj.SetModule("LocalStorage");
            obj.SetFunction("init");
            obj.AddParameters("appID", appID);
            // Blocks until the reply arrives; the reply is only logged, so a failed init goes
            // unnoticed by the caller.
            var retValue = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SEALLocalStorage - Init = " + retValue);
        }

        public static void SetItem(string appID, string key, string value)
        {
            // Only the app ID and key are logged here, not the value; the value is sent as the
            // third parameter.
            SealLogger.D("[SealLocalStorage]SetItem appID = " + appID + "  key = "+key);
            CommandObject obj = new CommandObject();
            obj.SetModule("LocalStorage");
            obj.SetFunction("setItem");
            obj.AddParameters("appID", appID);
            obj.AddParameters("key", key);
            obj.AddParameters("value", value);
            var retValue = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SEALLocalStorage - SetItem = " + retValue);
        }

        public static string GetItem(string appID, string key)
        {
            SealLogger.D("[SealLocalStorage]GetItem appID = " + appID + "  key = " + key);
            CommandObject obj = new CommandObject();
            obj.SetModule("LocalStorage");
            obj.SetFunction("getItem");
            obj.AddParameters("appID", appID);
            obj.AddParameters("key", key);
            var retValue = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SEALLocalStorage - GetItem = " + retValue);
            // The raw reply string from SendSync is returned unparsed, so the caller must
            // interpret it.
            return retValue;
        }

        public static void RemoveItem(string appID, string key)
        {
            SealLogger.D("[SealLocalStorage]RemoveItem appID = " + appID + "  key = " + key);
            CommandObject obj = new CommandObject();
            obj.SetModule("LocalStorage");
            obj.SetFunction("removeItem");
            obj.AddParameters("appID", appID);
            obj.AddParameters("key", key);
            var retValue = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SEALLocalStorage - RemoveItem = " + retValue);
        }

        /// <summary>
        /// Sends only the app ID, so the command names the whole storage of that app rather than a
        /// single key.
        /// </summary>
        public static void Clear(string appID)
        {
            SealLogger.D("[SealLocalStorage]Clear appID = " + appID);
            CommandObject obj = new CommandObject();
            obj.SetModule("LocalStorage");
            obj.SetFunction("clear");
            obj.AddParameters("appID", appID);
            var retValue = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SEALLocalStorage - Clear = " + retValue);
        }
    }
}
