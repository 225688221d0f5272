/*
 * Maps panel keys to PanelKeyId through two fixed tables, one keyed by numeric key code and one by
 * key name. Both lookups return false for anything not in their table.
 */
using System.Collections.Generic;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;

namespace PanelKeyApp.TizenTV.Utils
{
    /// <summary>Turns a panel key, by its key code or its name, into its PanelKeyId.</summary>
    public class PanelKeyIdConverter
    {
        /// <summary>The key codes the TV's panel keys send.</summary>
        private static readonly Dictionary<uint, PanelKeyId> _codes = new Dictionary<uint, PanelKeyId>
        {
            { 900, PanelKeyId.Enter },
            { 901, PanelKeyId.Exit },
            { 902, PanelKeyId.Up },
            { 903, PanelKeyId.Down },
            { 904, PanelKeyId.Minus },
            { 905, PanelKeyId.Plus },
        };

        /// <summary>
        /// Names are matched exactly, with case, so a differently cased name misses.
        /// </summary>
        private static readonly Dictionary<string, PanelKeyId> _names = new Dictionary<string, PanelKeyId>
        {
            { "XF86PanelEnter", PanelKeyId.Enter },
            { "XF86PanelExit", PanelKeyId.Exit },
            { "XF86PanelUp", PanelKeyId.Up },
            { "XF86PanelDown", PanelKeyId.Down },
            { "XF86PanelMinus", PanelKeyId.Minus },
            { "XF86PanelPlus", PanelKeyId.Plus },
        };

        public PanelKeyIdConverter(ISystemInfoManager sysMgr)
        {
        }

        public bool TryConvert(uint keyCode, out PanelKeyId panelKeyId)
        {
            // On a miss, TryGetValue returns false and leaves panelKeyId at its default.
            return _codes.TryGetValue(keyCode, out panelKeyId);
        }

        public bool TryConvert(string keyName, out PanelKeyId panelKeyId)
        {
            // Preset so that the out value is assigned even when a null name skips the lookup.
            panelKeyId = PanelKeyId.Enter;
            // A null name returns false here rather than reaching the dictionary, which would
            // throw on a null key.
            return keyName != null && _names.TryGetValue(keyName, out panelKeyId);
        }
    }
}
