// Stand-in for the UI toolkit's binding modes (Tizen.NUI.Binding): which way a bound value flows.
namespace Tizen.NUI.Binding
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime,
    }
}
