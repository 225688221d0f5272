/*
 * Holds a sub-device's display and control values. Equals compares the ToString text, so two
 * instances are equal when all seven properties format to the same string. A null or non-SubDevice
 * argument gives false.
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

        public override string ToString() =>
            $"{{Name:{Name}, ActionState:{ActionState}, ControlType:{ControlType}, IconUrl:{IconUrl}, " +
            $"ActionUrl:{ActionUrl}, ActiveState:{ActiveState}, StateText:{StateText}}}";


        public override bool Equals(object obj)
        {
            var input = obj as SubDevice;
            return ToString().Equals(input?.ToString());
        }
    }
}
