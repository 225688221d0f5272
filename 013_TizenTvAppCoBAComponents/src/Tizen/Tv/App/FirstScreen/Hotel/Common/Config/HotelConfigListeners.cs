/*
 * Listener interfaces for hotel configuration changes, one each for bool, int and string keys of
 * HotelConfigAdapter.
 */
namespace Tizen.Tv.App.FirstScreen.Hotel.Common.Config
{
    public interface IHotelConfigBoolListener
    {
        void OnChange(HotelConfigAdapter.BoolKey key, bool changedValue);
    }

    public interface IHotelConfigIntListener
    {
        void OnChange(HotelConfigAdapter.IntKey key, int changedValue);
    }

    public interface IHotelConfigStrListener
    {
        void OnChange(HotelConfigAdapter.StrKey key, string changedValue);
    }
}
