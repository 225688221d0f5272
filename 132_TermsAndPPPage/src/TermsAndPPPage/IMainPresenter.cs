/*
 * Presenter contract with a single call that takes a custom data string.
 */
namespace TermsAndPPPage
{
    public interface IMainPresenter
    {
        void GetRunstoneData(string customData);
    }
}
