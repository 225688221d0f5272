namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Declared here with its own argument type rather than the system one, so system handlers do
    /// not fit.
    /// </summary>
    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);

    /// <summary>
    /// An interface describes that it support notifing property is changed
    /// </summary>
    public interface INotifyPropertyChanged
    {

        /// <summary>
        /// An interface declares event type implemented by the target
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
    }
}
