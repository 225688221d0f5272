// Stand-in for the UI toolkit's bindable object, the base of every UI handle (Tizen.NUI.Binding).
namespace Tizen.NUI.Binding
{
    public abstract class BindableObject
    {
    }
}
