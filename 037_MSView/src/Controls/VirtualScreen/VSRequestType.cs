/*
 * Kinds of virtual-screen request, with Invalid as the zero default.
 */
namespace MSView.Controls.VirtualScreen
{
    public enum VSRequestType
    {
        Invalid,
        ChangeScreenToEmpty,
    }
}
