// Stand-in for the toolkit's animatable handle (Tizen.NUI.Animatable): the base of the layers and
// views (through Container), whose properties animations change. It adds nothing here.
namespace Tizen.NUI
{
    public class Animatable : BaseHandle
    {
    }
}
