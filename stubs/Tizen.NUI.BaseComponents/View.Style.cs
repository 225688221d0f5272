// Stand-in for the UI toolkit's view style name (kept; styles are not applied).
namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public string StyleName { get; set; } = "";
    }
}
