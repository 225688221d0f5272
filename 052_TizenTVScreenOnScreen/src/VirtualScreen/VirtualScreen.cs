/*
 * Models virtual screens as rectangles that can spawn clones, and groups them by state so that
 * changes can be pushed to a display callback. A clone either copies its parent's rectangle or,
 * given a CloneProperty, derives its own from the parent's through VSRect.MakeRect using alignment
 * and ratio. Each Update call passes the screen's state name, index and rectangle to the updateVS
 * callback and then recurses into its clones. One call on a root therefore covers its whole clone
 * tree. VSGroup keys screens by name and applies its own State to every update it forwards.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;

namespace Tizen.TV.ScreenOnScreen.VirtualScreen
{
    /// <summary>
    /// Holds the alignment and ratio a clone uses to derive its rectangle from its base screen's
    /// rectangle. BaseVSName is filled in by VirtualScreen.Clone, not by this constructor.
    /// </summary>
    public class CloneProperty
    {
        public VAlignType Vtype { get; set; }
        public HAlignType Htype { get; set; }
        public int Ratio { get; set; }
        public string BaseVSName { get; set; }

        public CloneProperty(VAlignType vtype, HAlignType htype, int ratio)
        {
            Vtype = vtype;
            Htype = htype;
            Ratio = ratio;
        }
    }

    public class VirtualScreen : IPrototype
    {
        public VSRect Rect { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public bool IsClone { get; set; }
        public CloneProperty CloneProp { get; set; }
        /// <summary>
        /// Created on the first Clone call. It stays null for screens never cloned, and Update
        /// checks for that before recursing.
        /// </summary>
        private List<VirtualScreen> clonelist = null;

        /// <summary>
        /// Only Clone calls this. The rectangle is computed from the parent's current Rect, and
        /// IsClone plus CloneProp let later Update calls recompute it when the parent's rectangle
        /// changes.
        /// </summary>
        private VirtualScreen(string name, int index, VSRect baserect, CloneProperty cp)
        {
            Name = name;
            Index = index;
            Rect = VSRect.MakeRect(cp.Vtype, cp.Htype, cp.Ratio, baserect);
            IsClone = true;
            CloneProp = cp;
        }

        public VirtualScreen(string name, int index, VSRect rect)
        {
            Name = name;
            Index = index;
            Rect = rect;
            IsClone = false;
            CloneProp = null;
        }

        /// <summary>
        /// Without cp the clone is a plain copy of the current Rect and later takes the parent's
        /// new rect unchanged. With cp, the passed object is modified by setting its BaseVSName to
        /// this screen's name. Either way the clone is registered so updates reach it.
        /// </summary>
        public VirtualScreen Clone(string name, int index, CloneProperty cp = null)
        {
            if (clonelist == null)
            {
                clonelist = new List<VirtualScreen>();
            }
            VirtualScreen clone;
            if (cp == null)
            {
                clone = new VirtualScreen(name, index, Rect);
            }
            else
            {
                cp.BaseVSName = Name;
                clone = new VirtualScreen(name, index, Rect, cp);
            }
            clonelist.Add(clone);

            FSLogger.Info($"Clone{index} parent:{Index} CloneCnt:{clonelist.Count}");
            return clone;
        }

        /// <summary>
        /// Reports the current rectangle without changing it, then repeats the same for each clone,
        /// depth-first.
        /// </summary>
        public void Update(State state, updateVS func)
        {
            func(state.ToString(), Index, Rect.x, Rect.y, Rect.w, Rect.h);
            if (clonelist != null)
            {
                foreach (var clone in clonelist)
                {
                    clone.Update(state, func);
                }
            }
        }

        /// <summary>
        /// Clones recompute from r using their alignment and ratio, while others take r as is. Each
        /// child then receives this screen's new Rect rather than r, so a clone of a clone derives
        /// from its parent's derived rectangle.
        /// </summary>
        public void Update(State state, VSRect r, updateVS func)
        {
            if (IsClone)
            {
                Rect = VSRect.MakeRect(CloneProp.Vtype, CloneProp.Htype, CloneProp.Ratio, r);
            }
            else
            {
                Rect = r;
            }

            func(state.ToString(), Index, Rect.x, Rect.y, Rect.w, Rect.h);
            if (clonelist != null)
            {
                foreach (var clone in clonelist)
                {
                    clone.Update(state, Rect, func);
                }
            }
        }
    }

    public class VSGroup
    {
        public State State { get; set; }
        private Dictionary<string, VirtualScreen> vsDic = new Dictionary<string, VirtualScreen>();

        public VSGroup(State state)
        {
            State = state;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a screen with the same name was already
        /// added.
        /// </summary>
        public void Add(VirtualScreen vs)
        {
            vsDic.Add(vs.Name, vs);
        }

        public void UpdateVirtualScreen(string vsname, VSRect r, updateVS func)
        {
            // The indexer throws KeyNotFoundException for an unknown name, and so does the one in
            // VirtualScreen(name).
            vsDic[vsname].Update(State, r, func);
        }

        public void UpdateAll(updateVS func)
        {
            foreach (var item in vsDic)
            {
                // The null-conditional skips any entry whose value is null.
                item.Value?.Update(State, func);
            }
        }

        public VirtualScreen VirtualScreen(string name)
        {
            return vsDic[name];
        }
    }
}
