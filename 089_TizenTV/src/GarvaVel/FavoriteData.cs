/*
 * Keeps the favorites store, keyed by string id, in step with incoming change sets and with direct
 * calls, and raises Added, Updated and Removed events for listeners. The DataBase hooks first
 * filter a CompareResult: Validate drops empty keys and empty ids, and ValidateOnLocation also
 * keeps only one location's entries. The Apply hooks then write the filtered dictionaries into
 * Data, and the Invoke hooks raise the events. Add and Delete change Data directly and raise an
 * event only when an entry is really inserted or removed. DataReady is declared here but is never
 * raised in this file.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    internal class FavoriteData : DataBase<IFavorite>
    {
        public event EventHandler<FavoriteAddedArgs> Added;
        public event EventHandler<FavoriteUpdatedArgs> Updated;
        public event EventHandler<FavoriteRemovedArgs> Removed;
        public event EventHandler<DataReadyArgs> DataReady;

        #region Data Virtual Override
        /// <summary>
        /// Each of the three dictionaries is replaced by a filtered copy. A null dictionary stays
        /// null, so the logged Count is then empty rather than zero.
        /// </summary>
        protected override void Validate(ref CompareResult<IFavorite> result)
        {
            var addedDict = GetFilteredDict(result.AddedDict);
            result.AddedDict = addedDict;
            Logger.Info($"filtered Added favorites, Count : {addedDict?.Count}");

            var removedDict = GetFilteredDict(result.RemovedDict);
            result.RemovedDict = removedDict;
            Logger.Info($"filtered Removed favorites, Count : {removedDict?.Count}");

            var updatedDict = GetFilteredDict(result.UpdatedDict);
            result.UpdatedDict = updatedDict;
            Logger.Info($"filtered Updated favorites, Count : {updatedDict?.Count}");
        }

        protected override void ValidateOnLocation(ref CompareResult<IFavorite> result, string locationId)
        {
            // Only the empty string skips the filtering. When that happens, LocationId on the
            // result is left as it was and the dictionaries are not filtered.
            if (locationId == string.Empty)
            {
                Logger.Info("no locationId to be validated. do nothing");
                return;
            }

            // The location is stamped on the result before filtering, so anything that reads the
            // result later can tell which location it was narrowed to.
            result.LocationId = locationId;

            var addedDict = GetLocationFilteredDict(result.AddedDict, locationId);
            result.AddedDict = addedDict;
            Logger.Info($"location filtered Added favorites, Count : {addedDict?.Count}, locId: {locationId}");

            var removedDict = GetLocationFilteredDict(result.RemovedDict, locationId);
            result.RemovedDict = removedDict;
            Logger.Info($"location filtered Removed favorites, Count : {removedDict?.Count}, locId: {locationId}");

            var updatedDict = GetLocationFilteredDict(result.UpdatedDict, locationId);
            result.UpdatedDict = updatedDict;
            Logger.Info($"location filtered Updated favorites, Count : {updatedDict?.Count}, locId: {locationId}");
        }

        /// <summary>
        /// Entries are stored under the dictionary key, not under favorite.Id. Any entry whose
        /// favorite has an empty Id is skipped, and an existing key is overwritten.
        /// </summary>
        protected override void ApplyAdded(in Dictionary<string, IFavorite> addedDict)
        {
            foreach (var item in addedDict)
            {
                var id = item.Key;
                var favorite = item.Value;

                if (favorite.Id == string.Empty)
                {
                    Logger.Info($"favorite id is empty, do not add favorite data");
                    continue;
                }

                Data[id] = favorite;
                Logger.Info($"Favorite added. id: {id}, {favorite}");
            }
        }

        /// <summary>
        /// Each key is removed whether or not it is present. The stored value is used only for the
        /// log line.
        /// </summary>
        protected override void ApplyRemoved(in Dictionary<string, IFavorite> removedDict)
        {
            foreach (var item in removedDict)
            {
                var id = item.Key;
                var favorite = item.Value;

                Data.Remove(id);
                Logger.Info($"Favorite removed. id: {id}, name: {favorite}");
            }
        }

        /// <summary>
        /// The indexer assignment inserts the entry if the key is missing, so an update for an
        /// unknown id still adds it.
        /// </summary>
        protected override void ApplyUpdated(in Dictionary<string, IFavorite> updatedDict)
        {
            foreach (var item in updatedDict)
            {
                var id = item.Key;
                var favorite = item.Value;

                Data[id] = favorite;
                Logger.Info($"Favorite updated. id: {id}, name: {favorite}");
            }
        }

        /// <summary>
        /// Listeners receive the favorite objects. If addedDict is null, the event still fires with
        /// a null list.
        /// </summary>
        protected override void InvokeAdded(in Dictionary<string, IFavorite> addedDict)
        {
            addedDict?.Values?.ToList()?.ForEach(item => Logger.Info("Try to Invoke Added. Id:" + item.Id +
                        ", MemberId:" + item.MemberId + ", MemberType:" + item.MemberType));

            var args = new FavoriteAddedArgs(addedDict?.Values?.ToList());
            Added?.Invoke(this, args);
        }

        /// <summary>
        /// Unlike Added and Updated, Removed listeners receive only the ids (the dictionary keys),
        /// not the favorite objects.
        /// </summary>
        protected override void InvokeRemoved(in Dictionary<string, IFavorite> removedDict)
        {
            removedDict?.Values?.ToList()?.ForEach(item => Logger.Info("Try to Invoke Removed. Id:" + item.Id +
                        ", MemberId:" + item.MemberId + ", MemberType:" + item.MemberType));

            var args = new FavoriteRemovedArgs(removedDict?.Keys?.ToList());
            Removed?.Invoke(this, args);
        }

        protected override void InvokeUpdated(in Dictionary<string, IFavorite> updatedDict)
        {
            updatedDict?.Values?.ToList()?.ForEach(item => Logger.Info("Try to Invoke Updated. Id:" + item.Id +
                        ", MemberId:" + item.MemberId + ", MemberType:" + item.MemberType));

            var args = new FavoriteUpdatedArgs(updatedDict?.Values?.ToList());
            Updated?.Invoke(this, args);
        }
        #endregion

        /// <summary>
        /// Added fires only when the id is new. If the id already exists, the stored favorite is
        /// silently replaced and no Updated event is raised.
        /// </summary>
        public override void Add(in IFavorite newFavorite)
        {
            if (Data.TryAdd(newFavorite.Id, newFavorite))
            {
                Logger.Info($"[Favorite] Added to Data, Try to invoke Added: {newFavorite}");
                var args = new FavoriteAddedArgs(new List<IFavorite> { newFavorite });
                Added?.Invoke(this, args);
            }
            else
            {
                Logger.Info($"[Favorite] already exist. update favorite {newFavorite}");
                Data[newFavorite.Id] = newFavorite;
            }
        }

        /// <summary>
        /// No event is raised when the id is absent. Any exception thrown during removal is logged
        /// and swallowed, so callers never see it.
        /// </summary>
        public override void Delete(string id)
        {
            try
            {
                if (Data.Remove(id))
                {
                    Logger.Info("[Favorite][" + id + "] deleted, Try to invoke Removed");
                    var args = new FavoriteRemovedArgs(new List<string> { id });
                    Removed?.Invoke(this, args);
                }
                else
                {
                    Logger.Error("Favorite [" + id + "] data deletion failed!");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Favorite [" + id + "] not found to delete. " + e.Message);
            }
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                var favorite = item.Value;
                Logger.Info($"[Favorite] Id:{favorite.Id}, LocationId:{favorite.LocationId}, "
                    + $"MemberId:{favorite.MemberId}, MemberType:{favorite.MemberType}, CreateTime:{favorite.CreateDate}, "
                    + $"sortOrder:{favorite.AscSortOrder}"
                );
            }
        }

        /// <summary>
        /// Keeps only entries with a non-empty key, a matching LocationId and a non-empty Id. For
        /// example, with locationId "L1", the input {"a":(Id "a", L1), "b":(Id "", L1), "c":(Id
        /// "c", L2), "":(Id "x", L1)} yields only {"a"}.
        /// </summary>
        private Dictionary<string, IFavorite> GetLocationFilteredDict(in Dictionary<string, IFavorite> dict, string locationId)
        {
            if (dict == null) return null;

            // filter empty key
            var tmeCurrentLoadLocId = dict.Where(item => item.Key != string.Empty && item.Value.LocationId == locationId);
            // filter empty id (check empty favoriteId after merged)
            return tmeCurrentLoadLocId.Where(item => item.Value.Id != string.Empty)
                                    .ToDictionary(item => item.Key, item => item.Value);
        }

        /// <summary>
        /// Same as the location filter but without the location test. The result is a new
        /// dictionary, so the caller's original is left untouched.
        /// </summary>
        private Dictionary<string, IFavorite> GetFilteredDict(in Dictionary<string, IFavorite> dict)
        {
            if (dict == null) return null;

            return dict.Where(item => item.Key != string.Empty)
                    .Where(item => item.Value.Id != string.Empty)
                    .ToDictionary(item => item.Key, item => item.Value);
        }
    }
}
