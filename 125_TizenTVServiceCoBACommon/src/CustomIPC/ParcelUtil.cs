/*
 * Serializes and parses the two parcel layouts used between proxy and stub. One is a call layout
 * (method ID, function ID, encoded bundle); the other is a callback-registration layout (method
 * ID, delegate ID, once flag, listener ID). Each Parse method reads only the fields after the
 * method ID, so the caller must read that int first, and the field order must match the matching
 * Make method exactly.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    internal sealed class ParcelUtil
    {
        internal static void MakeParcel(Parcel parcel, int methodID, string functionID, Tizen.Applications.Bundle bundle)
        {
            parcel.WriteInt(methodID);
            parcel.WriteString(functionID);

            // if bundle is null, set CommonKey.KEY_NO_PARAM in bundle.
            if(bundle == null)
            {
                // A null bundle is sent as a one-entry marker bundle, so the peer always receives
                // a non-empty encoded string; ParseParcel maps it back to null.
                bundle = new Tizen.Applications.Bundle();
                bundle.AddItem(CommonKey.KEY_NO_PARAM, "no_param");
            }
            parcel.WriteString(bundle.Encode());
        }

        internal static void MakeParcel(int methodID, Parcel parcel, CallbackBase param)
        {
            parcel.WriteInt(methodID);
            parcel.WriteInt(param.delegateId);
            parcel.WriteBool(param.once);
            parcel.WriteString(param.ListenerId);
        }

        internal static void ParseParcel(Parcel parcel, out string functionID, out Tizen.Applications.Bundle bundle)
        {
            functionID = parcel.ReadString();
            string bundleString = parcel.ReadString();

            if (string.IsNullOrEmpty(bundleString))
            {
                FSLogger.DebugC("Empty string in parcel");
                bundle = null;
            } 
            else
            {
                bundle = Tizen.Applications.Bundle.Decode(bundleString);
                // remove CommonKey.KEY_Noparam from bundle
                string val;
                // A bundle that carries the marker key with any non-empty value is treated as
                // having no parameters and is returned as null, undoing the substitution in
                // MakeParcel.
                bundle.TryGetItem(CommonKey.KEY_NO_PARAM, out val);
                if (!string.IsNullOrEmpty(val))
                {
                    FSLogger.DebugC("No param");
                    bundle = null; // bundle is Tizen.Aplilcations.Bundle instance. it should be set as null because it's out parameter
                }
            }
        }

        internal static void ParseParcel(Parcel parcel, CallbackBase param)
        {
            param.delegateId = parcel.ReadInt();
            param.once = parcel.ReadBool();
            param.ListenerId = parcel.ReadString();
        }
    }
}
