/*
 * Keeps an in-memory map from entity UIDs to Entity objects and routes show, hide, focus,
 * selection, menu and move events to them. Init seeds the map with every UID that DBNotifier
 * loads, each mapped to null, so a UID can be known before its Entity arrives; AddEntity later
 * fills that slot. Each event method turns the UID string into an Entity, asks
 * EntityObserver.CheckPreCondition whether to stop, calls the Entity, then reports the same event
 * through SetPostCondition. The focused UID is kept apart from the map: SetFocusedID stores it and
 * FocusEntity reads it back.
 */
using System.Collections.Generic;
using System.Globalization;
using Tizen.Tv.App.CoBA.ViewDB;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
  public class EntityCache : Singleton<EntityCache>
  {
      const long NoValue = 9999999L;

      /// <summary>
      /// A null value means the UID is registered but its Entity has not been added yet. GetEntity
      /// returns null for this case and for an unknown UID alike.
      /// </summary>
      Dictionary<int, Entity> dicEntity = new Dictionary<int, Entity>();
      /// <summary>
      /// Starts at -1. FocusEntity treats any value of 0 or below as no focus.
      /// </summary>
      int curFocusedUID = -1;

      internal UseDoneImageHandler NotFoundEntityHandler = null;
      internal BPIBaseExtension.MenuSelectedHandler MenuSelectedHandler = null;
      internal void Init()
      {
          InitializeCache();
      }


      void InitializeCache()
      {
          List<TableEntity> listTable = Singleton<DBNotifier>.GetInstance().LoadAllCacheData();
          // A null or empty load leaves the map empty, so every later AddEntity takes the new-key
          // branch.
          if(listTable == null || listTable.Count == 0)
          {
              FSLogger.InfoC("No TableEntity Data to Initialize Entity Cache");
              return;
          }

          foreach (TableEntity table in listTable)
          {
              // Null marks the UID as known but not loaded, and AddEntity relies on this to accept
              // the first Entity for it. A UID listed twice just rewrites the same null slot.
              dicEntity[table.UID] = null;
              FSLogger.DebugC("[EntityCache Init Debug] Initialize entity db UID (%d1)", table.UID);
          }

      }


      internal Entity GetEntity(int UID)
      {
          // Returns null both for an unknown UID and for a registered UID whose slot is still
          // null.
          if (dicEntity.ContainsKey(UID) == false)
          {
              FSLogger.ErrorC("Failed to get Entity: dicEntity(EntityUID(%d1)) do not contain", UID);
              return null;
          }
          else
              return dicEntity[UID];
      }

      internal Entity GetEntity(string strUID)
      {
          // Blank or whitespace-only input returns null without parsing. Other text is parsed with
          // NumberStyles.Any under the invariant culture, so " 42 " gives 42 and "1,000" gives
          // 1000. Non-numeric text throws FormatException, and values beyond int range throw
          // OverflowException.
          if (string.IsNullOrWhiteSpace(strUID))
          {
              FSLogger.ErrorC("Failed to get Entity: Invalid UID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
              return null;
          }
          else
              return GetEntity(int.Parse(strUID, NumberStyles.Any, CultureInfo.InvariantCulture));
      }

      internal void AddEntity(int UID, Entity entity)
      {
        // There are three outcomes. A null slot from Init is filled, an occupied slot is left
        // unchanged and only logged, and an unknown UID is added. For example, AddEntity(7, a)
        // after Init registered 7 stores a, and a second AddEntity(7, b) keeps a.
        if (dicEntity.ContainsKey(UID))
        {
           Entity e = dicEntity[UID];
           if(e == null)
          {
                FSLogger.InfoC("[EntityCache AddEntity Info] Initialize entity cache: EntityUID(%d1) / EntityID(%s1)", UID, NoValue, NoValue, NoValue, NoValue, entity.ID);
                dicEntity[UID] = entity;
          }
          else
          {
                FSLogger.ErrorC("[EntityCache AddEntity Error] Failed to AddEntity: EntityUID(%d1) / EntityID(%s1)", UID, NoValue, NoValue, NoValue, NoValue, entity.ID);
          }
        }
        else
        {
            FSLogger.DebugC("[EntityCache AddEntity Debug] Add New Entity Cache: EntityUID(%d1) / EntityID(%s1)", UID, NoValue, NoValue, NoValue, NoValue, entity.ID);
            dicEntity[UID] = entity;
        }

        // Runs on every path, including the one where the existing Entity was kept.
        Singleton<CompEventHandler>.GetInstance().CheckForAddEntity(UID);
      }

      internal void UpdateEntity(int UID, Entity entity)
      {
          // Replaces only UIDs already in the map, including null slots. Unlike AddEntity, an
          // unknown UID is logged and not added.
          if (dicEntity.ContainsKey(UID))
          {
              FSLogger.DebugC("[EntityCache UpdateEntity Debug] Update Entity Cache: EntityUID(%d1) / EntityID(%s1)", UID, NoValue, NoValue, NoValue, NoValue, entity.ID);
              dicEntity[UID] = entity;
          }
          else
          {
              FSLogger.ErrorC("[EntityCache UpdateEntity Error] Failed to UpdateEntity: EntityUID(%d1) / EntityID(%s1)", UID, NoValue, NoValue, NoValue, NoValue, entity.ID);
          }
      }

      internal void DeleteEntity(int UID)
      {
        if (dicEntity.ContainsKey(UID))
        {
              // Only a non-null Entity is removed. A null slot stays registered, so a later
              // AddEntity still treats the UID as known.
              if(dicEntity[UID] != null)
              {
                   FSLogger.DebugC("[EntityCache DeleteEntity Debug] Delete Entity Cache: EntityUID(%d1) / EntityID(%s1)", UID, NoValue, NoValue, NoValue, NoValue, dicEntity[UID].ID);
                   dicEntity.Remove(UID);
              }
              else
              {
                   FSLogger.InfoC("[EntityCache DeleteEntity Info] Entity Cache is null: EntityUID(%d1)", UID);
              }
        }
        else
        {
            FSLogger.ErrorC("[EntityCache DeleteEntity Error] Failed to DeleteEntity: dicEntity do not contain EntityUID(%d1)", UID);
        }
      }



      /// <summary>
      /// The steps run in this order. A missing Entity or CurrentElement stops before the observer
      /// is asked. A true from CheckPreCondition then skips both the Entity call and
      /// SetPostCondition.
      /// </summary>
      internal void OnShow(string strUID)
      {
            Entity entity = GetEntity(strUID);
            if (entity == null)
            {
                FSLogger.ErrorC("[EntityCache OnShow Error] Failed to OnShow - No Entity: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
                return;
            }
            if(entity.CurrentElement == null)
            {
                FSLogger.ErrorC("[EntityCache OnShow Error] CurrentElement is null: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
                return;
            }

            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.Show, entity.CurrentElement))
                return;

            entity.OnShow();
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.Show, entity.CurrentElement);
            FSLogger.InfoC("[EntityCache OnShow Info] OnShow is called: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);

      }



      internal void OnHide(string strUID)
      {
            Entity entity = GetEntity(strUID);
            if (entity == null)
            {
                FSLogger.ErrorC("[EntityCache OnHide Error] Failed to OnHide - No Entity: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
                return;
            }
            if(entity.CurrentElement == null)
            {
                FSLogger.ErrorC("[EntityCache OnHide Error] CurrentElement is null: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
                return;
            }

            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.Hide, entity.CurrentElement))
                return;

            entity.OnHide();
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.Hide, entity.CurrentElement);
            FSLogger.InfoC("[EntityCache OnHide Info] OnHide is called: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
      }


      /// <summary>
      /// fromProxy only appears in the log text and does not change which steps run.
      /// </summary>
      internal void OnFocused(string strUID, bool fromProxy = true)
      {
            Entity entity = GetEntity(strUID);
            if(entity == null)
            {
                FSLogger.ErrorC("[EntityCache OnFocused Error] Failed to OnFocused - No Entity: EntityUID(%s1), FromProxy(%s2)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID, fromProxy ?"T":"F");
                return;
            }
            if(entity.CurrentElement == null)
            {
                FSLogger.ErrorC("[EntityCache OnFocused Error] CurrentElement is null: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
                return;
            }

            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.Focused, entity.CurrentElement))
                return;

            entity.OnFocused(entity.CurrentElement);
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.Focused, entity.CurrentElement);
            FSLogger.InfoC("[EntityCache OnFocused Info] OnFocused is called: EntityUID(%s1), FromProxy(%s2)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID, fromProxy ?"T":"F");
      }

      internal void OnUnfocused(string strUID)
      {
            Entity entity = GetEntity(strUID);
            if(entity == null)
            {
                FSLogger.ErrorC("[EntityCache OnUnfocused Error] Failed to OnUnfocused - No Entity: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
                return;
            }
            if(entity.CurrentElement == null)
            {
                FSLogger.ErrorC("[EntityCache OnUnfocused Error] CurrentElement is null: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
                return;
            }

            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.UnFocused, entity.CurrentElement))
                return;

            entity.OnUnfocused(entity.CurrentElement);
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.UnFocused, entity.CurrentElement);
            FSLogger.InfoC("[EntityCache OnUnfocused Info] OnUnfocused is called: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
      }

      /// <summary>
      /// Returns false only when no Entity is found. A true from CheckPreCondition also returns
      /// true, so callers cannot tell a blocked selection from a handled one.
      /// </summary>
      internal bool OnSelected(string strUID)
      {
            Entity entity = GetEntity(strUID);
            if(entity == null)
            {
                FSLogger.ErrorC("[EntityCache OnSelected Error] Failed to OnSelected - No Entity: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);
                return false;
            }
            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.Selected, entity.CurrentElement))
                return true;

            entity.OnSelected(entity.CurrentElement);
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.Selected, entity.CurrentElement);
            FSLogger.InfoC("[EntityCache OnSelected Info] OnSelected is called: EntityUID(%s1)", NoValue, NoValue, NoValue, NoValue, NoValue, strUID);

            return true;
      }

      internal bool OnMenuSelected(string strUID, int index)
      {
            Entity entity = GetEntity(strUID);
            if(entity == null)
            {
                FSLogger.ErrorC("[EntityCache OnMenuSelected Error] Failed to OnMenuSelected - No Entity: EntityUID(%s1) / order(%d1)", index, NoValue, NoValue, NoValue, NoValue, strUID);
                return false;
            }
           if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.MenuSelected, entity.CurrentElement))
                   return true;

           // index is used directly as a position in CurrentElement.Menu, so it must be a valid
           // position in that menu.
           entity.CurrentElement.Menu[index].OnSelected();
           Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.MenuSelected, entity.CurrentElement);

           FSLogger.InfoC("[EntityCache OnMenuSelected Info] OnMenuSelected is called: EntityUID(%s1) / order (%d1)", index, NoValue, NoValue, NoValue, NoValue, strUID);
            return true;
      }

      internal bool OnMove(string strUID, int from, int to)
      {
            Entity entity = GetEntity(strUID);
            if(entity == null)
            {
                FSLogger.ErrorC("[EntityCache OnMenuSelected Error] Failed to OnMenuSelected - No Entity: EntityUID(%s1) / from (%d1) / to (%d2)", from, to, NoValue, NoValue, NoValue, strUID);
                return false;
            }
           // Passes the MenuSelected event type to both observer calls, so a move is checked and
           // reported as a menu selection.
           if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.MenuSelected, entity.CurrentElement))
                   return true;

           entity.OnMove(from, to);
           Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.MenuSelected, entity.CurrentElement);

           FSLogger.InfoC("[EntityCache OnMenuSelected Info] OnMenuSelected is called: EntityUID(%s1) / from (%d1) / from (%d2)", from, to, NoValue, NoValue, NoValue, strUID);
            return true;
      }

      internal Entity FocusEntity()
      {
            int uid = curFocusedUID;
            // A UID of 0 or below, including the initial -1, counts as no focus and skips the
            // lookup.
            if(uid > 0)
            {
                Entity focusEntity = GetEntity(uid);
                // A UID set by SetFocusedID that is missing from the map, or whose slot is still
                // null, also yields null.
                if(focusEntity != null)
                {
                    FSLogger.InfoC("Found %d1 - %s1", uid, NoValue, NoValue, NoValue, NoValue, focusEntity.ID);
                    return focusEntity;
                }
            }
            FSLogger.InfoC("Not found - curFocusedUID=%d1", uid);
            return null;
      }

      internal string GetEntityComponentID(string strUID)
      {
            Entity entity = GetEntity(strUID);
            // Falls back to DBNotifier when the cache has no Entity for the UID. This covers
            // unknown UIDs, slots that are still null and blank strings.
            if(entity == null)
            {
                return Singleton<DBNotifier>.GetInstance().GetEntityComponentID(strUID);

            }
            else
                return entity.ID;

      }

      /// <summary>
      /// Stores the value without checking the map. FocusEntity does the lookup later.
      /// </summary>
      internal void SetFocusedID(int UID)
      {
            curFocusedUID = UID;
      }
  }
}
