/*
 * Builds the channel shortcut tiles from saved database rows and the TV service, and saves the
 * user's edits back to the database. GetList first updates the profile of the current channel's
 * rows, then reads the saved list for the current antenna and service mode, resolves each row to
 * channel data, and outputs a group with the add button followed by a group of saved channels. Two
 * static values are shared: CurrentServiceId, written by GetList and read by CheckCurrentID, and
 * PresetState, a one-shot flag set by PresetTVState and cleared by the next GetTVState. Insert,
 * reorder and delete are keyed by antenna mode and service id text, and their failures are only
 * logged.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;
using Shortcut.Data;
using Shortcut.Service;
using TextResourcesShortcut;

namespace Shortcut.Model
{
    static class ChannelDataModel
    {
        /// <summary>
        /// Set by GetList once a current channel is found; stays 0 until then.
        /// </summary>
        static private ulong CurrentServiceId;
        /// <summary>
        /// One-shot override that makes the next GetTVState report TV_Valid.
        /// </summary>
        static bool PresetState;

        public enum TVState
        {
            TV_Valid = 0,
            TV_Invalid,
            Source_Invalid
        }

        /// <summary>
        /// Builds a channel tile. OTT channels use the TV Plus icon and a square shadow, while
        /// other channels use the channel logo and a circle shadow. A missing icon is replaced by a
        /// default image and switches the tile to the _D type.
        /// </summary>
        static private ItemData AddChannelItem(TvService tv, ChannelData info, ItemData.ActionType action)
        {
            string imagePath = null;
            ItemData data = new ItemData
            {
                Name = "CHANNEL",
                Id = info.GetServiceId(),
                Action = action,
                TextSub = info.GetChannelNumber(),
                TextMain = info.GetServiceName(),
                Type = ItemData.ItemType.TEXT_2_IMAGE,
                Editable = true,
                Size2D = new Tizen.NUI.Size2D(220, 242),
                FocusedScale = 1.2f,
                SelectedScale = 1.1f,
                DataType = (int)info.GetChannelType()
            };

            if (info.GetChannelType() == ChannelType.OTT_CHANNEL)
            {
                tv.GetTvPlusIconPath(info.GetServiceId(), out imagePath);
                if (string.IsNullOrEmpty(imagePath))
                {
                    imagePath = Resource.GetImageResource(Resource.Name.ch_icon_default_tvplus);
                    data.Type = ItemData.ItemType.TEXT_2_IMAGE_D;
                }
                data.ImageBg = Resource.GetImageResource(Resource.Name.ch_icon_shadow_square);
            }
            else
            {
                tv.GetChannelIconPath(info.GetServiceId(), out imagePath);
                if (string.IsNullOrEmpty(imagePath))
                {
                    imagePath = Resource.GetImageResource(Resource.Name.ch_icon_default_logo);
                    // Only non-OTT channels without a logo show the major number as alternate
                    // text.
                    data.TextAlt = info.GetMajor().ToString();
                    data.Type = ItemData.ItemType.TEXT_2_IMAGE_D;
                }
                data.ImageBg = Resource.GetImageResource(Resource.Name.ch_icon_shadow_circle);
            }
            // Locked channels also get lock images for the normal and focused states.
            if (info.GetLockedMode())
            {
                data.ImageOption = Resource.GetImageResource(Resource.Name.ic_lock_n);
                data.ImageOptionF = Resource.GetImageResource(Resource.Name.ic_lock_f);
            }
            data.ImageFg = imagePath;
            return data;
        }

        /// <summary>
        /// Creates the add button, holding the current channel's tile in Data so the add action
        /// knows what to insert.
        /// </summary>
        static private ItemData AddPlusItem(ItemData param, bool enable)
        {
            ItemData item = new ItemData
            {
                Name = "CHANNEL",
                Id = 0,
                Action = ItemData.ActionType.ADD_ITEM,
                Type = ItemData.ItemType.TEXT_0_IMAGE,
                Data = param,
                Editable = false,
                Size2D = new Tizen.NUI.Size2D(220, 242),
                FocusedScale = 1.2f,
                SelectedScale = 1.1f,
            };
            // Calling GetTVState here consumes a pending PresetState.
            if (enable && GetTVState() == TVState.TV_Valid)
            {
                item.Active = true;
                item.ImageFg = Resource.GetImageResource(Resource.Name.add_icon_n);
                item.ImageFgF = Resource.GetImageResource(Resource.Name.add_icon_f);
            }
            else
            {
                item.Active = false;
                item.ImageFg = Resource.GetImageResource(Resource.Name.add_icon_dim);
                item.ImageFgF = Resource.GetImageResource(Resource.Name.add_icon_dim);
            }
            return item;
        }

        /// <summary>
        /// Runs the database migration and only logs its result.
        /// </summary>
        static public void migrateChannel()
        {
            bool result = DBService.Instance.GetDbMigration();
            Logger.Debug("Migrate channel: " + result.ToString());
        }

        static public void GetList(List<List<object>> list)
        {
            TvService tv = TvService.Instance;

            //update current channel
            List<ulong> dbIndex = DBService.Instance.GetListServiceId(tv.GetAntennaMode());
            // Each service id returned here gets its database profile updated with the current
            // antenna and service mode before the list is read.
            List<ulong> currChIdList = tv.GetCurrentChannel(dbIndex);
            for (int i = 0; i < currChIdList.Count; i++)
            {
                Logger.Debug("Found service_id: " + currChIdList[i].ToString());
                DBService.Instance.UpdateServiceProfile(tv.GetAntennaMode(), currChIdList[i].ToString(), tv.GetServiceMode());
            }
            //update data
            List<Tuple<string, int>> updatedList = DBService.Instance.GetList(tv.GetAntennaMode(), tv.GetServiceMode());

            List<object> listPlus = new List<object>();
            List<object> listCh = new List<object>();

            // With no channels the output list stays untouched, though the profile updates above
            // have already run.
            if (tv.GetChannelCount() == 0) return;

            //set current channel data
            using (var currChannel = tv.GetCurrentChannelData())
            {
                bool currExist = false;
                ItemData currItem = null;
                // A missing current channel also leaves the output list untouched.
                if (currChannel == null) return;

                //set new list item
                for (int i = 0; i < updatedList.Count; i++)
                {
                    ChannelData data = null;
                    // Item1 holds the service id as text. A malformed value throws, and nothing in
                    // this method catches it.
                    ulong serviceId = ulong.Parse(updatedList[i].Item1, Resources.Culture);
                    ChannelType type = (ChannelType)updatedList[i].Item2;

                    // Records whether the current channel is already saved, which decides whether
                    // the add button is enabled.
                    if (serviceId == currChannel.GetServiceId())
                        currExist = true;
                    // The lookup first uses the stored type and then retries with
                    // ChannelType.NONE. Rows that still fail are logged and skipped.
                    data = tv.GetChannelData(serviceId, type);
                    if (data == null)
                    {
                        data = tv.GetChannelData(serviceId, ChannelType.NONE);
                    }
                    if (data != null)
                    {
                        listCh.Add(AddChannelItem(tv, data, ItemData.ActionType.LAUNCH_TV));
                    }
                    else
                    {
                        Logger.Error("Could not find service id: " + serviceId.ToString());
                    }
                }

                //set current item
                currItem = AddChannelItem(tv, currChannel, ItemData.ActionType.LAUNCH_TV);
                // Adding is offered only for an unsaved channel: if the saved ids are 101 and 205
                // and the current one is 205, the button is dimmed.
                listPlus.Add(AddPlusItem(currItem, !currExist));

                //save current servie ID
                CurrentServiceId = currChannel.GetServiceId();

                //set data
                Logger.Debug("Current Service ID: " + currChannel.GetServiceId().ToString());
                Logger.Debug("Current Service Name: " + currChannel.GetServiceName());
                Logger.Debug("Current Channel Type: " + currChannel.GetChannelType().ToString());
                Logger.Debug("Current Channel Number: " + currChannel.GetChannelNumber());
            }

            //input to list
            list.Add(listPlus);
            // list gets the add group at index 0, and the channel group at index 1 only if at
            // least one row resolved.
            if (listCh.Count > 0)
                list.Add(listCh);
        }

        /// <summary>
        /// Compares with the current channel id recorded by the last GetList.
        /// </summary>
        static public bool CheckCurrentID(ItemData data)
        {
            return data.Id == CurrentServiceId;
        }

        static public void PresetTVState()
        {
            PresetState = true;
        }

        /// <summary>
        /// A pending preset returns TV_Valid once and clears the flag. Otherwise the state is
        /// TV_Valid only when the TV source is selected and the TV app check passes; every other
        /// case gives Source_Invalid, so TV_Invalid is never returned here.
        /// </summary>
        static public TVState GetTVState()
        {
            TVState state;
            if (PresetState)
            {
                Logger.Debug(TVState.TV_Valid.ToString());
                PresetState = false;
                return TVState.TV_Valid;
            }
            else
            {
                if (SourceService.Instance.IsTVSource())
                {
                    if (AppService.CheckTV())
                        state = TVState.TV_Valid;
                    else
                        state = TVState.Source_Invalid;
                }
                else
                {
                    state = TVState.Source_Invalid;
                }
                Logger.Debug(state.ToString());
                return state;
            }
        }

        /// <summary>
        /// Toggles the add button only. Returns true when its state changed, and false for other
        /// tiles, for no change, or when enabling is refused because the TV state is not valid.
        /// </summary>
        static public bool ChangeState(ItemData data, bool enable)
        {
            if (data.Type == ItemData.ItemType.TEXT_0_IMAGE)
            {
                //button - add plus
                if (data.Active == enable)
                    return false;
                
                if (enable)
                {
                    var state = GetTVState();
                    if (state != TVState.TV_Valid)
                        return false;
                    else
                    {
                        data.Active = true;
                        data.ImageFg = Resource.GetImageResource(Resource.Name.add_icon_n);
                        data.ImageFgF = Resource.GetImageResource(Resource.Name.add_icon_f);
                    }
                }
                else
                {
                    data.Active = false;
                    data.ImageFg = Resource.GetImageResource(Resource.Name.add_icon_dim);
                    data.ImageFgF = Resource.GetImageResource(Resource.Name.add_icon_dim);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The order is stored per antenna mode and service id; service mode is not part of the
        /// key.
        /// </summary>
        static public void SetOrder(ItemData data, int order)
        {
            try
            {
                TvService tv = TvService.Instance;
                DBService.Instance.Update(tv.GetAntennaMode(), data.Id.ToString(), order);
            }
            catch(Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Saves the channel type with the row so GetList can find the channel again.
        /// </summary>
        static public void InsertItem(ItemData data)
        {
            try
            {
                TvService tv = TvService.Instance;
                DBService.Instance.Insert(tv.GetAntennaMode(), data.Id.ToString(),
                    data.DataType, tv.GetServiceMode());
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        static public void DeleteItem(ItemData data)
        {
            try
            {
                TvService tv = TvService.Instance;
                DBService.Instance.Delete(tv.GetAntennaMode(), data.Id.ToString());
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }
    }
}
