/*
 * Defines an app-layer component whose layer operations (reload, add, insert, remove, rename,
 * move, tile count) are virtual no-ops here, so a subclass overrides only the ones it supports and
 * callers get neutral results from the rest.
 */
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentAppLayerBase : Component
    {
        public static readonly string CLASS_ID = "s/app.layer";
        public ComponentAppLayerBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
        }

        public virtual void ReloadSmartHub(bool force = false)
        {
        }

        /// <summary>
        /// Default results signal that nothing was done: false here, 0 from LauncherTileCount and
        /// null from InsertComponent.
        /// </summary>
        public virtual bool AddComponent(string id, bool move, object userdata)
        {
            return false;
        }

        public virtual void RemoveComponent(string id)
        {
        }

        public virtual void RenameComponent(string oldname, string newname)
        {
        }

        public virtual void MoveComponent(int from, int to)
        {
        }

        public virtual int LauncherTileCount()
        {
            return 0;
        }

        public virtual Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            return null;
        }
    }
}
