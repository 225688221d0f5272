// Example of 124 (BroadcastAppUtil): makes a navigation mode (the favourites list 2, sorted by
// name), sets it as the current category of the air/ATSC mode, and reads the current one back.
using System;
using Tizen.TV.Broadcast.BroadcastAppUtil;
using Tizen.TV.Broadcast.TVService.Types;

static class Program
{
    static int Main(string[] args)
    {
        if (StubHost.Preload.Relaunched(args, out int code))
        {
            return code;
        }
        StubHost.Native.Install(AppContext.BaseDirectory);

        var mode = new TvMode(AntennaMode.Air, ServiceMode.ATSC);
        var categories = new CCCategoryUtil();
        Console.WriteLine("GetCurrentCategory before: " + categories.GetCurrentCategory(mode, out CCNavigationModeInfo none));

        var favourites = new CCNavigationModeInfo(Category.Favorite, 2, SortMode.name);
        Console.WriteLine("SetCurrentCategory(" + favourites.getCategory() + "): " + categories.SetCurrentCategory(mode, favourites));
        bool found = categories.GetCurrentCategory(mode, out CCNavigationModeInfo current);
        Console.WriteLine("GetCurrentCategory: " + found + ", category " + current.getCategory());
        return 0;
    }
}
