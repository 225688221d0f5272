// Stand-in for the toolkit view's property watches (see Tizen.NUI/PropertyNotification.cs).
namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public PropertyNotification AddPropertyNotification(string property, PropertyCondition condition) =>
            new PropertyNotification(this, property, condition);
    }
}
