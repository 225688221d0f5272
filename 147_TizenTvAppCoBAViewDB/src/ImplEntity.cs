/*
 * Tree node that pairs an Entity with its UID and status, plus a parent link and a child list.
 */
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.ViewDB;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    class ImplEntity
    {
        public ImplEntity Parent = null;
        public List<ImplEntity> Children = null;
        public Entity entity = null;
        public int UID;

        public EntityStatus Status;
    }
}
