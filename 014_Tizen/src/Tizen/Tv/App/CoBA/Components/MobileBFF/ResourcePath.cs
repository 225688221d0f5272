/*
 * Folder-name constants for theme resources. All except PRINCIPLE_PATH end in a slash so a file
 * name can be appended directly, and TVPLUS_PATH is nested under LIVE_TV/.
 */
using Tizen.Applications;
using Tizen.Tv.App.CoBA.Components.MobileBFF.FunctionalLayer;
namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    public static class ResourcePath
    {
        public const string PRINCIPLE_PATH = "PRINCIPLE";
        public const string EDEN_HOME_PATH = "EDEN_HOME/";
        public const string LIVE_TV_PATH = "LIVE_TV/";
        public const string TVPLUS_PATH = "LIVE_TV/TVplus/";
        public const string SOURCE_PATH = "SOURCE/";
    }
}
