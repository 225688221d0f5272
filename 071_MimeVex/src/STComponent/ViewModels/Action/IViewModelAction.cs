namespace MimeVex.STComponent.ViewModels.Action
{
    /// <summary>What a view model does when its item is executed.</summary>
    public interface IViewModelAction
    {
        void Invoke();
    }
}
