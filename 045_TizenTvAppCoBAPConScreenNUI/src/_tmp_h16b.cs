namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class ListViewModel { public ListViewModel(PageModel m) {} }
    public class PageViewModelEventArgs {}
    public enum MoveMode { Off, On, Move }
}
