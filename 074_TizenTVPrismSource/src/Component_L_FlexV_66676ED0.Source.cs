namespace Tizen.TV.Prism.Source
{
    /// <summary>
    /// The card as one detected source (SourceLayout): its name in the title, and in the shared
    /// frame the loading spinner while the source is being checked, then the device picture.
    /// </summary>
    public partial class Component_L_FlexV_66676ED0
    {
        public void SetSourceName(string name)
        {
            if (title)
                title.Text = name;
        }

        public void ShowLoading()
        {
            if (deviceIcon)
                deviceIcon.Hide();
            _loadingC_Loading_01_C1A59DE6?.Show();
        }

        public void StopLoading()
        {
            _loadingC_Loading_01_C1A59DE6?.Hide();
            if (deviceIcon)
                deviceIcon.Show();
        }
    }
}
