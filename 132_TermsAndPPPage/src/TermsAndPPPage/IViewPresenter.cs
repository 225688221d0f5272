/*
 * Presenter contract: load data asynchronously, then expose server-down state, body texts, count,
 * titles and response data.
 */
using System.Threading.Tasks;

namespace TermsAndPPPage
{
    public interface IViewPresenter
    {
        Task GetData();

        bool IsServerDown();

        string[] GetPresenterBody();
        int GetPresenterCount();
        string[] GetPresenterTitles();
        string GetRspData();
    }
}
