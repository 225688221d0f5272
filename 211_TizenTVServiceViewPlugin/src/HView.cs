/*
 * Base class for the plugin's NUI views: it refreshes them from JSON UI data, handles focus
 * changes and updates a clock display.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public abstract class HView : View
    {
        abstract public HView Update(JObject uidata);
        abstract public void OnFocused();
	    abstract public void UpdateClock();
	    abstract public void OnUnfocused();
    }
}
