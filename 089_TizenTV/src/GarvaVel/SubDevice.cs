/*
 * Holds the display and action data for one sub-device as plain settable properties. ToString
 * lists all seven fields, and Equals compares those strings, so every field takes part in
 * equality.
 */
namespace Tizen.TV.GarvaVel
{
    internal class SubDevice : ISubDevice
    {
        public string Name { get; set; }
        public string ActionState { get; set; }
        public string ControlType { get; set; }
        public string IconUrl { get; set; }
        public string ActionUrl { get; set; }
        public bool ActiveState { get; set; }
        public string StateText { get; set; }

        public override string ToString()
        {
            return $"{{Name:{Name}, ActionState:{ActionState}, ControlType:{ControlType}, IconUrl:{IconUrl}" +
                $", ActionUrl:{ActionUrl}, ActiveState:{ActiveState}, StateText:{StateText}}}";
        }

        /// <summary>
        /// Comparing the formatted text checks each field at once; a change in any one of them,
        /// such as ActiveState going from True to False, makes the objects unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            SubDevice subDevice = obj as SubDevice;
            return ToString() == subDevice?.ToString();
        }
    }
};
