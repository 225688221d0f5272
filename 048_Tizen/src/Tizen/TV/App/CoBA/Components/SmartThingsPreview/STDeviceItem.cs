/*
 * A plain data holder for one SmartThings device entry, holding room, name, icon, usage count,
 * cloud state, state text, control and sub-device types, active and running state, and prevID. The
 * constructor copies each of its twelve arguments into the public field of the same name, with no
 * checks, so null strings stay null.
 */
using SmartThingsPreview.Enum;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    public class STDeviceItem
    {
        public string roomName;
        public string deviceID;
        public string deviceName;
        public string iconUrl;
        public int useCount;
        /// <summary>
        /// Uses the DeviceCloudState enum, the same type CardsInfo.cloudState uses.
        /// </summary>
        public DeviceCloudState cloudState;
        public string stateText;
        public string controlType;
        public string subDeviceType;
        public int activeState;
        public bool runningState;
        public int prevID;

        /// <summary>
        /// Arguments are positional and several adjacent ones are strings, so passing them in the
        /// wrong order still compiles but fills the wrong fields.
        /// </summary>
        public STDeviceItem(string roomName,
                                    string deviceID,
                                    string deviceName,
                                    string iconUrl,
                                    int useCount,
                                    DeviceCloudState cloudState,
                                    string stateText,
                                    string controlType,
                                    string subDeviceType,
                                    int activeState,
                                    bool runningState,
                                    int prevID)
        {
            this.roomName = roomName;
            this.deviceID = deviceID;
            this.deviceName = deviceName;
            this.iconUrl = iconUrl;
            this.useCount = useCount;
            this.cloudState = cloudState;
            this.stateText = stateText;
            this.controlType = controlType;
            this.subDeviceType = subDeviceType;
            this.activeState = activeState;
            this.runningState = runningState;
            this.prevID = prevID;
        }
    }
}
