using System;
using System.Reflection;
using Tizen.TV.Service.CoBA.Core;

namespace HotelFirstScreen
{
    /// <summary>
    /// The host of the hotel first screen: it asks the external package's ExternalMain for its init
    /// data and, when it gives them, starts CoBA with them as the home programs' Main does.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // ExternalMain is the package's own (internal) entry: the host reaches it by name.
            Type externalMain = Assembly.Load("031_TizenTvAppFirstScreen").GetType("Tizen.Tv.App.FirstScreen.ExternalMain");
            object[] call = { new CoBAInitData() };
            bool filled = (bool)externalMain.GetMethod("GetCoBAInitData").Invoke(Activator.CreateInstance(externalMain, true), call);
            if (!filled)
            {
                return;
            }
            CoBA.Initialize((CoBAInitData)call[0]);
            CoBA.Start(args);
        }
    }
}
