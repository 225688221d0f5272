/*
 * Defines fixed string keys, as static read-only fields, that name a call's function id, its
 * parameters and out values, its return value and listener and event fields. The class has no
 * state, so callers read the static fields directly instead of building an instance.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    /// <summary>
    /// A set of CommonKeys used for MessagePort operations.
    /// </summary>
    public class CommonKey
    {
        public CommonKey() { }

        public static readonly string KEY_FUNCTION_ID = "function_id";
        public static readonly string KEY_FIRST_PARAM = "1st_param";
        public static readonly string KEY_SECOND_PARAM = "2nd_param";
        public static readonly string KEY_NO_PARAM = "no_param";
        public static readonly string KEY_RETURN_VALUE = "return_value";
        public static readonly string KEY_FIRST_OUT_PARAM = "1st_out_param";
        public static readonly string KEY_SECOND_OUT_PARAM = "2nd_out_param";
        public static readonly string KEY_Listener_NAME = "name";
        public static readonly string KEY_EVENT_DATA = "event_data";
        public static readonly string KEY_LISTENER_ID = "listener_id";
    }
}
