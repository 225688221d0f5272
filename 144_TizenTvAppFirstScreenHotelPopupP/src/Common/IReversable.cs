/*
 * Declares a single member, a parameterless Update that returns nothing.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    public interface IReversable
    {
        void Update();
    }
}
