/*
 * Pairs a HomeDataRequestType with an argument array, gathered through params, for a home data
 * request.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class HomeDataRequestCommand
    {
        public HomeDataRequestCommand(HomeDataRequestType type, params object[] pms)
        {
            Type = type;
            Params = pms;
        }
        public HomeDataRequestType Type { get; set; }
        public object[] Params { get; set; }
    }
}
