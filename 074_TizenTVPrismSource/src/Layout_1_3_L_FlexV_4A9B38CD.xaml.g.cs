// What the XAML build would add to Layout_1_3_L_FlexV_4A9B38CD (built for binary XAML, EXaml): its
// InitializeComponent runs the runtime path the file holds (__InitComponentRuntime). The file names no
// EXaml path (GetEXamlPath gives null), so its named elements stay unset, which its Initialize allows.
namespace Tizen.TV.Prism.Source
{
    public partial class Layout_1_3_L_FlexV_4A9B38CD
    {
        private void InitializeComponent()
        {
            __InitComponentRuntime();
        }
    }
}
