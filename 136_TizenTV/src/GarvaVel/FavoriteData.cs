/*
 * Keeps the favorites set held by DataBase<IFavorite> in step with a CompareResult. Before
 * anything is applied, the added, removed and updated sets are narrowed: entries with an empty key
 * or an empty favorite Id are dropped, and with a location id only favorites at that location
 * stay. The surviving entries are written into or removed from Data. Each set is then logged per
 * item and announced through Added, Removed or Updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class FavoriteData : DataBase<IFavorite>
    {
        public event EventHandler<FavoriteAddedArgs> Added;
        public event EventHandler<FavoriteUpdatedArgs> Updated;
        public event EventHandler<FavoriteRemovedArgs> Removed;
        public event EventHandler<DataReadyArgs> DataReady;

        /// <summary>
        /// Each of the three sets is replaced by a filtered copy; a null set stays null, so its
        /// logged count is blank.
        /// </summary>
        protected override void Validate(ref CompareResult<IFavorite> result)
        {
            Dictionary<string, IFavorite> addedDict = GetFilteredDict(in result.AddedDict);
            result.AddedDict = addedDict;
            Logger.Info($"filtered Added favorites, Count : {addedDict?.Count}");

            Dictionary<string, IFavorite> removedDict = GetFilteredDict(in result.RemovedDict);
            result.RemovedDict = removedDict;
            Logger.Info($"filtered Removed favorites, Count : {removedDict?.Count}");

            Dictionary<string, IFavorite> updatedDict = GetFilteredDict(in result.UpdatedDict);
            result.UpdatedDict = updatedDict;
            Logger.Info($"filtered Updated favorites, Count : {updatedDict?.Count}");
        }

        /// <summary>
        /// An empty locationId leaves result untouched, including its LocationId. Otherwise the
        /// location is stamped on result and all three sets are narrowed to it. For example, with
        /// locationId L1 and added favorites at L1 and L2, only the L1 one is kept. Removals at L2
        /// are dropped too, so they are neither applied nor announced.
        /// </summary>
        protected override void ValidateOnLocation(ref CompareResult<IFavorite> result, string locationId)
        {
            if (locationId == String.Empty)
            {
                Logger.Info("no locationId to be validated. do nothing");
                return;
            }
            result.LocationId = locationId;

            //Validate Added Data
            Dictionary<string, IFavorite> addedDict = GetLocationFilteredDict(in result.AddedDict, locationId);
            result.AddedDict = addedDict;
            Logger.Info($"location filtered Added favorites, Count : {addedDict?.Count}, locId: {locationId}");

            //Validate Removed Data
            Dictionary<string, IFavorite> removedDict = GetLocationFilteredDict(in result.RemovedDict, locationId);
            result.RemovedDict = removedDict;
            Logger.Info($"location filtered Removed favorites, Count : {removedDict?.Count}, locId: {locationId}");

            //Validate Updated Data
            Dictionary<string, IFavorite> updatedDict = GetLocationFilteredDict(in result.UpdatedDict, locationId);
            result.UpdatedDict = updatedDict;
            Logger.Info($"location filtered Updated favorites, Count : {updatedDict?.Count}, locId: {locationId}");
        }

        protected override void ApplyAdded(in Dictionary<string, IFavorite> addedDict)
        {
            foreach (var item in addedDict)
            {
                var id = item.Key;
                var favorite = item.Value;
                // Checks the favorite's own Id, not the key, so Data gains no favorite with an
                // empty Id through this path even when the set was never filtered.
                if (favorite.Id == String.Empty)
                {
                    Logger.Info("favorite id is empty, do not add favorite data");
                    continue;
                }
                // The indexer replaces an existing favorite with the same id instead of throwing.
                Data[id] = favorite;
                Logger.Info($"Favorite added. id: {id}, {favorite}");
            }
        }

        protected override void ApplyRemoved(in Dictionary<string, IFavorite> removedDict)
        {
            foreach (var item in removedDict)
            {
                var id = item.Key;
                var favorite = item.Value;

                // An id not in Data is ignored by Remove, so removing an unknown favorite is
                // harmless.
                Data.Remove(id);
                Logger.Info($"Favorite removed. id: {id}, name: {favorite}");
            }
        }

        protected override void ApplyUpdated(in Dictionary<string, IFavorite> updatedDict)
        {
            foreach (var item in updatedDict)
            {
                var id = item.Key;
                var favorite = item.Value;
                // An id not yet in Data is inserted, so an update can also add a favorite.
                Data[id] = favorite;
                Logger.Info($"Favorite updated. id: {id}, name: {favorite}");
            }
        }

        protected override void InvokeAdded(in Dictionary<string, IFavorite> addedDict)
        {
            // Each favorite is logged before the event is raised. A null dictionary logs nothing
            // and passes a null list to the event.
            addedDict?.Values.ToList()?.ForEach(item => Logger.Info($"Try to Invoke Added. Id:{item.Id}, MemberId:{item.MemberId}, MemberType:{item.MemberType}"));
            List<IFavorite> list = addedDict?.Values.ToList();
            FavoriteAddedArgs args = new FavoriteAddedArgs(list);
            Added?.Invoke(this, args);
        }

        protected override void InvokeRemoved(in Dictionary<string, IFavorite> removedDict)
        {
            removedDict?.Values.ToList()?.ForEach(item => Logger.Info($"Try to Invoke Removed. Id:{item.Id}, MemberId:{item.MemberId}, MemberType:{item.MemberType}"));
            // Removal subscribers receive only the ids, while the log above still shows each
            // favorite's details.
            List<string> list = removedDict?.Keys.ToList();
            FavoriteRemovedArgs args = new FavoriteRemovedArgs(list);
            Removed?.Invoke(this, args);
        }

        protected override void InvokeUpdated(in Dictionary<string, IFavorite> updatedDict)
        {
            updatedDict?.Values.ToList()?.ForEach(item => Logger.Info($"Try to Invoke Updated. Id:{item.Id}, MemberId:{item.MemberId}, MemberType:{item.MemberType}"));
            List<IFavorite> list = updatedDict?.Values.ToList();
            FavoriteUpdatedArgs args = new FavoriteUpdatedArgs(list);
            Updated?.Invoke(this, args);
        }

        public override void PrintAll()
        {
            foreach (KeyValuePair<String, IFavorite> item in Data)
            {
                var favorite = item.Value;
                Logger.Info($"[Favorite] Id:{favorite.Id}, LocationId:{favorite.LocationId}, MemberId:{favorite.MemberId}, MemberType:{favorite.MemberType}, CreateTime:{favorite.CreateDate}, sortOrder:{favorite.AscSortOrder}");
            }
        }

        /// <summary>
        /// Returns a new dictionary and leaves the input unchanged. An entry survives only with a
        /// non-empty key, an exact LocationId match and a non-empty Id.
        /// </summary>
        private Dictionary<string, IFavorite> GetLocationFilteredDict(in Dictionary<string, IFavorite> dict, string locationId)
        {
            return dict?
                 .Where(item => item.Key != String.Empty && item.Value.LocationId == locationId)
                 .Where(item => item.Value.Id != String.Empty)
                 .ToDictionary(item => item.Key, item => item.Value);
        }

        /// <summary>
        /// Same as the location filter without the location test, so favorites from any location
        /// are kept.
        /// </summary>
        private Dictionary<string, IFavorite> GetFilteredDict(in Dictionary<string, IFavorite> dict)
        {
            return dict?
                 .Where(item => item.Key != String.Empty)
                 .Where(item => item.Value.Id != String.Empty)
                 .ToDictionary(item => item.Key, item => item.Value);
        }

    }
}
