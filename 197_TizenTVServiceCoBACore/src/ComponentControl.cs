/*
 * Keeps a component's list of child components in step with the ordered id list its ComponentCache
 * reports, creating, removing, reordering and reloading children and mirroring moves to the UI
 * through BPIFactory's MoveItem. Load drives the synchronous path: it expands extra-section ids,
 * then either builds children right away, hands allocation to a thread pool, a new thread or a
 * parallel task, or, when children already exist, removes, adds and moves them. Batches allocated
 * off the main thread return through a static queue, so only one batch across all instances is
 * added at a time. A batch is dropped if it no longer matches the latest request, and stops if a
 * Load added children meanwhile. LoadAndUpdateAsync is a throttled async variant that also
 * refreshes existing children recursively.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
	public class ComponentControl
	{
		/// <summary>
		/// Ids with this prefix name another component whose cached ids ReplaceSection splices in.
		/// </summary>
		const string PREFIX_EXTRA_SECTIONS = "extrasection&";

		/// <summary>
		/// Children in display order; Load and LoadAndUpdateAsync keep it in the order of the
		/// cache's ids, and LoadAndUpdateAsync may replace the list object itself.
		/// </summary>
		public List<Component> listComponent = new List<Component>();
		/// <summary>
		/// Counter bumped for each added child; a threaded batch compares the value AddNewComponent
		/// returned with it to notice that OrganizeAddComponents added children during one of its
		/// pauses.
		/// </summary>
		uint ticketToAddNewComponent = 0;

		ComponentCache m_list = null;
		object m_parentNode = null;

		/// <summary>
		/// Static queue of pending main-thread batches shared by every instance; the head is the
		/// batch being added, and the rest wait until ThreadAllocForMainThread removes it and posts
		/// a null event.
		/// </summary>
		private static List<FSEventManager.Object > listObj = new List<FSEventManager.Object>();

		/// <summary>
		/// Ids of the most recent threaded request; Load clears or replaces it, so a batch built
		/// for an older request no longer matches and is skipped.
		/// </summary>
		List<string> requestedSubCompListToThread = new List<string>();
		protected Component m_component = null;

		/// <summary>
		/// Copy of the last ids read by CacheList; FindChildPosition and SortChild depend on it
		/// having been set first.
		/// </summary>
		List<string> cacheList = null;

		// A component without children (the apps entry, 083) gives no cache.
		public ComponentControl(Component component) : this(component, null)
		{
		}

		public ComponentControl( Component component, ComponentCache list )
		{
			FSPrivilegeUtil.PrivilegeChecker();
			m_component = component;
			m_list = list;
			if( m_component.Parent != null)
			{
				m_parentNode = component.Parent.Node;
			}
		}
		public void GenerateItem()
		{
			m_component.AddItem();
		}
		public void RemoveChild(Component child)
		{
			// Only a child this control tracks is removed and has its own children cleared; an
			// unknown child is ignored.
			if( listComponent.Contains( child ) )
			{
				listComponent.Remove( child );
				child.RemoveChildAll();
			}
		}
		/// <summary>
		/// Chooses how children for ids are allocated: through the shared ComponentThreadPool when
		/// on the main thread with the pool enabled, via a new thread when useThread is set, inline
		/// when on the main thread, or as a parallel task from any other thread. Load passes false,
		/// so off the main thread it takes the parallel-task route.
		/// </summary>
		public void RequestCreateSubComponents( string[] ids, bool useThread )
		{
			if( global::System.Threading.Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID()
			    && Singleton<ComponentThreadPool>.GetInstance().Enable() )
			{
				FSLogger.DebugC("CASE1:%s1", m_component.ID);
				Singleton<ComponentThreadPool>.GetInstance().AddComponents(m_component, ids);

			}
			else
			{
				if( useThread )
				{
					FSLogger.DebugC("CASE2:%s1", m_component.ID);
					// The new thread runs ThreadAlloc with sync false, so it only names itself and
					// starts a parallel task that does the allocation.
					global::System.Threading.Thread th = new global::System.Threading.Thread(unused => ThreadAlloc(ids, false, true));
					th.Start();
				}
				else
				{
					FSLogger.DebugC("CASE3:%s1", m_component.ID);
					if(  global::System.Threading.Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID() )
					{
						ThreadAlloc(ids, true);
					}
					else
					{
						ThreadAlloc(ids);
					}
				}
			}
		}
		/// <summary>
		/// Hook called right after a child joins listComponent and before it runs; empty here.
		/// </summary>
		public virtual void OnAddComponent( Component comp)
		{
		}
		void RemoveAllChildComponents()
		{

			// Children are copied first so listComponent is not changed during its own enumeration
			// if RemoveChild touches it; Clear then empties it whatever RemoveChild did.
			if( listComponent.Count > 0)
			{
				FSLogger.DebugC("Remove All Component");
				List< Component > removeList	= new List<Component>();

				foreach(Component comp in listComponent)
				{
					removeList.Add( comp );
				}
				foreach(Component comp in removeList)
				{
					FSLogger.DebugC("Remove Child:%s1", comp.ID);
					m_component.RemoveChild( comp );
				}
				listComponent.Clear();
			}
		}
		/// <summary>
		/// Replaces each extra-section id in place with the ids the named component's CacheList
		/// returns, looking it up in AppListManager first and then creating it under this
		/// component's parent. Example: [A, extrasection&amp;X, B] with X giving [P, Q] becomes [A,
		/// P, Q, B]; an X that cannot be found, or has no cache list, contributes nothing.
		/// </summary>
		void ReplaceSection(ref string[] ids)
		{
			List<string> list = new  List<string>();


			foreach ( String id in ids ) {
				if (id.StartsWith(PREFIX_EXTRA_SECTIONS))
				{
					string realId = id.Remove(0, PREFIX_EXTRA_SECTIONS.Length);
					Component comp = null;
					List<Component> compList = new List<Component>();
					AppListManager.GetInstance().GetComponents(realId, ref compList);
					comp = compList.FirstOrDefault();
					if (comp == null) {
						comp = Singleton<ComponentManager>.GetInstance().Instance(realId, m_component.Parent);
						if (comp == null) {
							FSLogger.ErrorC("%s1 not found", realId);
							continue;
						}
					}

					List<string> ss = comp.CacheList();
					if (ss != null) {
						foreach (String id2 in ss) {
								list.Add( id2 );
								FSLogger.DebugC("  Extra Section : [%s1] ==>> [%s2]", realId, id2);
						}
					} else {
						FSLogger.ErrorC("  [%s1] has No CacheList!", realId);
					}
				}else{
						list.Add( id );
				}
			}

			ids = list.ToArray();
		}

		/// <summary>
		/// First reload phase: children whose ID is missing from ids are collected, then removed
		/// through the owning component in reverse order; collecting first keeps listComponent
		/// unchanged while it is enumerated. Exceptions are logged and rethrown.
		/// </summary>
		void OrganizeRemovedComponents(ref string[] ids)
		{
			List<Component> removeList	= new List<Component>();
			foreach(Component comp in listComponent)
			{
				bool found = false;
				foreach ( String id in ids ) {
					if( comp.ID.Equals( id) )
					{
						found = true;
						break;
					}
				}
				if( found == false )
					removeList.Add( comp );
			}

			try
			{
				for( int i = removeList.Count - 1; i >= 0; i-- )
				{
					FSLogger.DebugC("REMOVE:%s1", removeList[i].ID);
					m_component.RemoveChild( removeList[i] );
				}
				removeList.Clear();

			}catch( Exception e)
			{
				FSLogger.Exception( e );
				throw e;
			}

			// Debug trace of the remaining children: the ID of the first in each run of equal
			// ClassID, the InstanceID of the others.
			Component before = null;
			foreach(Component comp in listComponent)
			{
				if( before == null || before?.ClassID != comp.ClassID )
				{
					FSLogger.DebugC("QQQQQ1:%s1", comp.ID );
				}
				else
				{
					FSLogger.DebugC("QQQQQ1:%s1", comp.InstanceID );
				}
				before = comp;
			}
		}

		/// <summary>
		/// Second reload phase: each id not yet present is allocated and inserted right after the
		/// child holding the previous id, or at the front when i is 0 or the previous id is absent.
		/// Example: children [A, C], ids [A, B, C]: at i = 1 B is missing and A is at 0, so B goes
		/// to 1 and Run receives A.
		/// </summary>
		private void OrganizeAddComponents( ref string[] ids)
		{

			for(int i=0;i<ids.Count();i++)
			{
				string id = ids[i];
				int idx = listComponent.FindIndex( item => item.ID.Equals(id) );
				if( idx < 0 )
				{

					Component comp = Alloc( id, m_component);
					// insert
					string prevId = null;
					int prevIdx = -1;
					if( i > 0 )
					{
						prevId = ids[i-1];
						prevIdx = listComponent.FindIndex( item => item.ID.Equals(prevId) );
						listComponent.Insert(prevIdx + 1, comp);
					}
					else// i == 0
					{
						listComponent.Insert(0, comp);
					}
					// Bumping the ticket makes a threaded batch that is currently being added stop
					// at its next check.
					ticketToAddNewComponent++;
					OnAddComponent( comp );

					Component parentComp = null;
					if( prevIdx >= 0 )
					{
						// After inserting at prevIdx + 1, index prevIdx still holds the previous
						// child.
						parentComp = listComponent[prevIdx];
					}

					comp.Run( parentComp );

				}
			}
		}

		/// <summary>
		/// Third reload phase: walks ids so listComponent[i] matches ids[i], choosing the shorter
		/// move. preIdx is where the child now at i belongs in ids; if the wanted child lies
		/// farther away than that, it is pulled from findIdx to i, otherwise the child at i is
		/// moved on to preIdx. Example: children [D, A, B, C], ids [A, B, C, D]: at i = 0 A is one
		/// away and D belongs three ahead, so D moves to 3, giving [A, B, C, D].
		/// </summary>
		private void OrganizeMovedComponents(ref string[] ids, bool reloadAll)
		{
			for(int i=0; i < ids.Count(); i++)
			{
				string id = ids[i];
				int findIdx = listComponent.FindIndex( item => item.ID.Equals(id) );
				if( findIdx == i)
				{
					// A child already in place is reloaded only when a full reload was asked for.
					if( reloadAll )
					{
						Component comp = listComponent[findIdx];
						comp.ReloadChild();
					}
				}
				else if ( findIdx < 0)
				{
					// A missing id is only logged together with the current children; the loop
					// goes on.
					int cnt = 0;
					foreach(Component p in listComponent)
					{
						FSLogger.DebugC("[%d1] %s1 ",cnt++, p.ID);
					}
					FSLogger.Exception(new Exception( String.Format("{0} not found in listComponent {1} vs {2}", id, ids.Count(), listComponent.Count())));
				}
				else
				{
					int preIdx = -1;
					for( int j =0; j < ids.Length; j++)
					{
						if(ids[j] == listComponent[i].ID )
						{
							preIdx = j;
							break;
						}
					}

					FSLogger.DebugC("i:%d1, idx:%d2, preIdx:%d3 [%s1]", i,findIdx, preIdx, id);
					Component moveComp = null;
					object parent = null;
					if( Math.Abs(i - findIdx) > Math.Abs(preIdx - i) )
					{
						// shift to ->
						moveComp = listComponent[findIdx];

						listComponent.RemoveAt(findIdx);
						listComponent.Insert(i, moveComp);
						if ( i > 0 )
						{
							parent = listComponent[i-1].Node;
						}
					}
					else
					{
						// shift <-
						moveComp = listComponent[i];
						listComponent.RemoveAt(i);
						// A failed insert is logged, not thrown.
						try
						{
							listComponent.Insert(preIdx, moveComp);
						}catch( Exception e)
						{
							FSLogger.DebugC("idx: %d1, preIdx: %d2, i: %d3, count: %d4", findIdx, preIdx, i, listComponent.Count);
							FSLogger.Exception( e );
						}
						if( preIdx > 0 )
						{
							parent = listComponent[preIdx-1].Node;
						}
					}
					// The UI move passes the node of the new predecessor, or null when the child
					// is now first; virtual children are only reordered in listComponent.
					if (!moveComp.IsVirtual)
					{
						BPIFactory.GetInstance().MoveItem(moveComp.Parent.Node, parent, moveComp.Node );
					}

					if( reloadAll)
					{
						moveComp.ReloadChild();
					}
				}
			}
		}

		/// <summary>
		/// When the child count differs from ids, logs both lists; with more children than ids,
		/// removes through the owning component each child not matched by an id, each id matching
		/// at most one child; with fewer children it only logs a mismatch.
		/// </summary>
		void CheckVarification(ref string[] ids)
		{

			if( ids.Length != listComponent.Count )
			{
				foreach ( String id in ids ) {
					FSLogger.DebugC("  ID1:%s1", id);
				}
				foreach(Component comp in listComponent)
				{
					FSLogger.DebugC("  ID2:%s1", comp.ID);
				}

				if( ids.Length < listComponent.Count )
				{
					List< Component > removeList	= new List<Component>();

					// remove extra item
					foreach(Component comp in listComponent)
					{
						removeList.Add( comp );
					}
					foreach ( String id in ids ) {
						int idx = removeList.FindIndex( item => item.ID == id );
						if( idx >= 0 )
						{
							removeList.RemoveAt( idx );
						}
					}
					foreach(Component comp in removeList)
					{
						FSLogger.DebugC(" RemoveComponent:%s1",comp.ID);

						m_component.RemoveChild( comp );
					}
				}
				else if( ids.Length == listComponent.Count )
				{
					FSLogger.ErrorC("If you look at this log, please check which component has been removed.");
				}
				else
				{
					Exception e = new Exception(string.Format("Mismatch {0} vs. {1}", ids.Length, listComponent.Count));
					FSLogger.Exception( e);
				}
			}
		}

		/// <summary>
		/// Unlike Load, skips extra-section expansion and load-depth checks and also refreshes
		/// existing children. Being async void, it cannot be awaited and hands control back to its
		/// caller at its first Task.Delay.
		/// </summary>
		public async void LoadAndUpdateAsync()
		{
			// Asynchronous Version of Load
			using (new CheckTime(String.Format("LoadAndUpdateAsync ID:{0} Count:{1}",m_component.ID,listComponent.Count)))
			{
				string[] ids;

				// Get Cache Items
				int delayCount = 0;


				requestedSubCompListToThread.Clear();
				// No readable cache items means no children at all.
				if (m_list.GetItems(out ids) == false || ids == null)
				{
					FSLogger.DebugC("no item");
					RemoveAllChildComponents();

					return;
				}
				FSLogger.DebugC("GetItem:ids:%s1, %d1", ids.Length, m_component.ID);

				if (listComponent.Count > 0)
				{
					List<Component> removeComponentList = new List<Component>();

					//*************
					//  Remove
					//*************
					foreach (Component comp in listComponent)
					{
						bool exist = false;
						foreach (String id in ids)
						{
							if (comp.ID.Equals(id))
							{
								exist = true;
								break;
							}
						}

						if (!exist)
						{
							FSLogger.DebugC("          remove");
							removeComponentList.Add(comp);
						}
					}

					// Removal uses the same reverse order and rethrow as
					// OrganizeRemovedComponents.
					try
					{
						for (int i = removeComponentList.Count - 1; i >= 0; i--)
						{
							FSLogger.DebugC("          remove -> List idx :%d1",i);
							m_component.RemoveChild(removeComponentList[i]);
						}
						removeComponentList.Clear();
					}
					catch (Exception e)
					{
						FSLogger.Exception(e);
						throw e;
					}

					// prevcount counts surviving children, taken after removal and before new ones
					// are added.
					int prevcount = listComponent.Count();
					long startTime = FSLogger.CurrentTime();

					foreach (String id in ids)
					{
						Component comp = listComponent.Find(item => item.ID.Equals(id));
						if (comp == null)
						{
							comp = Alloc(id, m_component);
							if (comp == null)
							{
								FSLogger.ErrorC("            > Can not alloc id : %s1", id);
								continue;
							}

                            FSLogger.DebugC("                  new : %s1", id);
							AddNewComponent(comp, true ,0);
							// no sub comp allocation yet
							// will be done after consuming IPC_GetLoad/IPC_SetSubComponentPosition
						}
						else
						{
							FSLogger.DebugC("               ReloadChild : %s1", id);
							// Existing children reload their own children through their control,
							// if they have one; the call is not awaited.
							comp.m_control?.LoadAndUpdateAsync();
						}

						comp.UpdateElements();
						comp.UpdateItem();

						long currentTime = FSLogger.CurrentTime();
						FSLogger.DebugC("[%s1] currentTime: %d1, startTime: %d2 [%s2] ", currentTime, startTime, m_component.ID, id);

						// prevent busy main loop
						long allocPeriod = 50000;
						if(delayCount==0){ allocPeriod = 100000; }

						if (currentTime - startTime >= allocPeriod)
						{
							FSLogger.DebugC("Execute await Task.Delay(500) - [%s1|%s2]", m_component.ID, id);
							await Task.Delay(500);
							delayCount++;
							startTime = FSLogger.CurrentTime();
						}
					}

				//***************
				//  Organize
				//***************
					if( prevcount > 0)
					{
						// Runs only when some children survived removal: the list is reordered by
						// each child's position in ids, then every non-virtual child is moved in
						// the UI after the previous non-virtual one, so the first stays where it
						// is.
						listComponent = listComponent.OrderBy(component => Array.FindIndex(ids, id => component.ID.Equals(id))).ToList();
						object prevNode = null;
						for(int i=0;i<listComponent.Count;i++)
						{
							if (listComponent[i].IsVirtual)
							{
								continue;
							}
							if (prevNode != null)
							{
								BPIFactory.GetInstance().MoveItem(listComponent[i].Parent.Node, prevNode, listComponent[i].Node);
							}
							prevNode = listComponent[i].Node;
						}
					}
				}
				else
				{
					// With no children yet, every id is allocated and added at once, without
					// throttling.
					foreach (String id in ids)
					{
						Component comp = Alloc(id, m_component);
						if (comp == null)
						{
							FSLogger.ErrorC("            > Can not alloc id : %s1", id);
							continue;
						}
						FSLogger.DebugC("                  new : %s1", id);
						AddNewComponent(comp, true, 0);
						// no sub comp allocation yet
						// will be done after consuming IPC_GetLoad/IPC_SetSubComponentPosition
					}
				}
			}
		}


		/// <summary>
		/// Public entry that always does a full reload, so children left in place are reloaded too.
		/// </summary>
		public virtual bool Load( int syncCount =0 )
		{
			return Load( true ,syncCount);
		}

		/// <summary>
		/// Under CoBA_2 loading is left entirely to ReloadChild. Otherwise returns false without a
		/// cache or when it has no items, and true without loading when LoadDepth is 0 and no full
		/// load is forced. A positive syncCount builds the first set of children inline, passing
		/// syncCount - 1 to each child's Run.
		/// </summary>
		internal bool Load( bool reloadAll, int syncCount = 0 )
		{
			if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_2)
			{
				m_component.ReloadChild();
				return true;
			}
			else
			{
			    if (m_list == null)
			        return false;

			    if ( m_component.LoadDepth == 0 && m_component.ForceFullLoad == false)
			    {
			        FSLogger.DebugC("Load Depth is 0. Do not load child components.");
			        return true;
			    }

			    using (new CheckTime(String.Format("#Load# sync:{0}, listComp:{1}, depth:{2}, reload:{3}, ID:{4}", syncCount, listComponent.Count, m_component.LoadDepth, reloadAll,m_component.ID)))
			    {
			        string[] ids;

			        requestedSubCompListToThread.Clear();
			        if (m_list.GetItems(out ids) == false || ids == null)
			        {
			            RemoveAllChildComponents();

			            return false;
			        }
			        FSLogger.DebugC("GetItem:ids:%s1, %d1", ids.Length, m_component.ID);

			        // Extra sections are expanded before any comparison, so children are matched
			        // against the expanded ids.
			        ReplaceSection(ref ids);

			        if (listComponent.Count == 0)
			        {

			            if (syncCount > 0)
			            {

			                foreach (string id in ids)
			                {
			                    FSLogger.DebugC("#Load# [Parent]%s1 -> [Comp]%s2 -> [Child]%s3", m_component.Parent != null ? m_component.Parent.ID : "NULL", m_component.ID, id);
			                    Component comp = Alloc(id, m_component);
			                    if (comp == null)
			                    {
			                        FSLogger.ErrorC("            > Can not alloc id : %s1", id);
			                        continue;
			                    }
			                    else
			                        AddNewComponent(comp, true, syncCount - 1);
			                }
			                return true;
			            }
			            // The request is recorded before dispatch so the returning batch can be
			            // checked against it.
			            requestedSubCompListToThread = ids.ToList();
			            RequestCreateSubComponents(ids, false);

			        }
			        else
			        {
			            // remove
			            // add
			            // move
			            OrganizeRemovedComponents(ref ids);
			            // Removal runs before adding so only wanted children remain, and moving
			            // runs last because it looks every id up in listComponent.
			            OrganizeAddComponents(ref ids);

			            OrganizeMovedComponents(ref ids, reloadAll);
			        }
			        return true;
			    }
			}
		}

		/// <summary>
		/// Returns where a child with this id would go: the number of leading children whose
		/// position in cacheList is before the id's, or -1 if CacheList has not run or the id is
		/// not cached. Example: cacheList [A, B, C, D], children [A, C], id B at 1: A (0) counts
		/// and C (2) stops the scan, giving 1. Children absent from cacheList have -1 and are
		/// counted.
		/// </summary>
		internal int FindChildPosition(string id)
		{
			if (cacheList == null)
			{
				FSLogger.ErrorC("%s1 doesn't have cacheList", m_component.ID);
				return -1;
			}
			int idx = cacheList.IndexOf(id);
			if (idx == -1)
			{
				FSLogger.ErrorC("%s1 not belong to %s1", m_component.ID);
				return -1;
			}


			int foundIdx = 0;
			int compIdx;

			for (int i=0; i< listComponent.Count; i++ )
			{
				compIdx = cacheList.IndexOf(listComponent[i].ID);
				if( idx > compIdx )
				{
					foundIdx++;
				}
				else
				{
					break;
				}
			}
			FSLogger.DebugC("Find !!! id: %s1, index: %d1, Find index: %d2", id, idx, foundIdx );
			return foundIdx;
		}

		/// <summary>
		/// Sorts the list of m_component's control by each child's index in this control's
		/// cacheList, which must be set; children not in it get -1 and go first. List.Sort is not
		/// stable, so equal indices may swap.
		/// </summary>
		internal void SortChild()
		{
			m_component.m_control.listComponent.Sort(delegate(Component a, Component b)
			                                         {
				if (cacheList.IndexOf(a.ID) < cacheList.IndexOf(b.ID))
					return -1;
				else if (cacheList.IndexOf(a.ID) > cacheList.IndexOf(b.ID))
					return 1;
				else
					return 0;
			});
		}

		/// <summary>
		/// Takes the child from ComponentManager, falling back to a CompDummy under m_component
		/// built from the id split by SeperateComponentID, so this version never returns null. A
		/// positive parent LoadDepth is passed down less one, e.g. 2 gives the child 1; at 0 the
		/// child keeps its own depth.
		/// </summary>
		protected virtual Component Alloc( string id ,Component parent )
		{
			Component comp = Singleton<ComponentManager>.GetInstance().Instance(id, parent);
			if (comp == null)
			{
				FSLogger.InfoC("Create Dummy Component for %s1", id);
				string dummyID, dummyScType;
				Component.SeperateComponentID(id, out dummyID, out dummyScType);
				comp = new CompDummy(m_component, dummyID, dummyScType);
			}

			if (comp.Parent != null)
			{
				if (comp.Parent.LoadDepth > 0)
				{
					comp.LoadDepth = comp.Parent.LoadDepth - 1;
				}



			}
			return comp;

		}

		/// <summary>
		/// Reads the cache's ids, keeps one copy in cacheList for FindChildPosition and SortChild
		/// and returns another; null when there is no cache or reading fails. If the ids are null,
		/// cacheList keeps its earlier value.
		/// </summary>
		internal List<string> CacheList()
		{
			if (m_list == null)
			{
				FSLogger.DebugC("m_list is null");
				return null;
			}

			string[] ids;
			if (m_list.GetItems(out ids) == false)
			{
				FSLogger.DebugC("GetItems return false");
				return null;
			}


			if (ids != null)
			{
				cacheList = new List<String>(ids);
			}
			return ids == null ? null : ids.ToList();
		}
		/// <summary>
		/// Allocates each id in order into list, skipping any that fail; in the threaded path this
		/// runs inside the parallel task.
		/// </summary>
		void Alloc( string[] ids , List<Component> list)
		{
			using (new CheckTime("ThreadAlloc Child Component:" + m_component.ID))
			{
				foreach (String id in ids)
				{
					FSLogger.DebugC("Alloc %s1 (%s2 -> %s3 -> %s4)", id, m_component.Parent != null ? m_component.Parent.ID : "NULL", m_component.ID, id);

					// Component
					Component comp = null;

					comp = Alloc( id , m_component );
					if (comp == null)
					{
						FSLogger.ErrorC("            > Can not alloc id : %s1", id);
						continue;
					}
					list.Add(comp);

				}
			}
		}

		/// <summary>
		/// With sync false, allocation runs in an FSParallelThread task and the result is posted as
		/// an event to CbThreadAllocForMainThread, at HIGH priority when PriorityLoad is set;
		/// errors in the task are only logged. With sync true both steps run on the calling thread.
		/// </summary>
		private async void ThreadAlloc(string[] ids, bool sync = false, bool newThread = false)
		{
			if( newThread )
			{
				FSThread.SetName("ThAlloc." + m_component.ID);
			}
			List <Component> list = new List<Component>();
			using (new CheckTime(string.Format("ThreadAlloc {0}, sync:{1}",m_component.ID, sync)))
			{

				if( sync == false )
				{

					FSParallelThread.Task(
						(object o) => {
							try{
								Alloc( ids , list );
								FSEventManager.Priority prio = FSEventManager.Priority.NORMAL;
								if( m_component.PriorityLoad ) prio =FSEventManager.Priority.HIGH;
								FSEventManager.Send( CbThreadAllocForMainThread, new FSEventManager.Object(this, new object[] { list }), prio );
							}catch( Exception e){
								FSLogger.Exception( e );
							}
							return null;
							},
						null, false, 5000);
				}
				else
				{

					Alloc( ids , list );
					CbThreadAllocForMainThread(new FSEventManager.Object(this, new object[] { list }));
				}
			}
		}

		/// <summary>
		/// Serializes batches across all instances through listObj: a new batch is handled at once
		/// only when the queue is empty, otherwise it waits, and a null event, posted when a batch
		/// finishes, starts the head. The running batch stays at index 0 until it finishes, so
		/// removing it makes the next waiting batch the head.
		/// </summary>
		private static void CbThreadAllocForMainThread(FSEventManager.Object obj)
		{
			if (obj != null)
			{
				if (listObj.Count == 0)
				{
					listObj.Add(obj);

					ComponentControl controlObj = (ComponentControl)obj.userdata;
					using (new CheckTime("CbThreadAllocForMainThread:" + controlObj.m_component.ID))
					{
						List<Component> list = (List<Component>)obj.param[0];
						controlObj.ThreadAllocForMainThread(list, obj);
					}

				}
				else
				{
					listObj.Add(obj);
				}

			}
			else
			{
				if(listObj.Count > 0)
				{
					obj = listObj[0];
					ComponentControl controlObj = (ComponentControl)obj.userdata;

					using (new CheckTime("CbThreadAllocForMainThread:" + controlObj.m_component.ID))
					{
						List<Component> list = (List<Component>)obj.param[0];
						controlObj.ThreadAllocForMainThread( list , obj);
					}
				}
				else
				{
					FSLogger.DebugC("listObj is empty");
				}
			}
		}

		/// <summary>
		/// Adds a finished batch only when the component is still valid, its ids equal the latest
		/// request in content and order, and no children exist yet. Between additions it yields
		/// with Task.Delay(1) once allocPeriod has passed, 100000 or 50000 on Tizen lite, and stops
		/// early if a Load bumped the ticket or the children were cleared during a yield.
		/// </summary>
		private async void ThreadAllocForMainThread( List< Component> list , FSEventManager.Object obj)
		{

			FSLogger.DebugC("Start ThreadAllocForMainThread" );

			long startTime = FSLogger.CurrentTime();
			long allocPeriod = 100000;
			if(FSSystemProperty.IsTizenLite)
			{
				allocPeriod = 50000;
			}

			if( m_component.Valid == false)
			{
				FSLogger.InfoC("%s1 is not valid any more", m_component.ID);
			}
			else
			{

				using (new CheckTime(String.Format("ThreadAllocForMainThread {0}, cur_cnt:{1}, new_cnt:{2}", m_component.ID, listComponent.Count, list.Count)))
				{
					// i will compare between "list" and "requestedSubCompListToThread". make array to simple compare.
					string[] threadAllocatedList = list.Select(comp => comp.ID).ToArray();
					string[] lastRequestedList = requestedSubCompListToThread.ToArray();

					if(threadAllocatedList.SequenceEqual(lastRequestedList))
					{
						if( listComponent.Count == 0)
						{
                            uint ticket=0;
							FSLogger.DebugC("list COUNT:%d1", list.Count);
							foreach (Component comp in list)
							{
								FSLogger.DebugC("listComp: %s1", comp.ID);
								ticket = AddNewComponent(comp, true);

								long currentTime = FSLogger.CurrentTime();
								FSLogger.DebugC("currentTime: %d1, startTime: %d2, endTime : %d3", currentTime, startTime, startTime + allocPeriod);
								if (currentTime - startTime >= allocPeriod)
								{
									FSLogger.DebugC("Execute await Task.Delay(1) - [%s1|%s2]", m_component.ID, comp.ID);
									await Task.Delay(1);
									startTime = FSLogger.CurrentTime();
								}

								// The returned ticket equals the counter only if no other child
								// was added since, as OrganizeAddComponents does during a yield.
								if( ticket != ticketToAddNewComponent){
									FSLogger.ErrorC("Ticket was chagned by Load(%s1)... [%d1:%d2]", m_component.ID, ticket , ticketToAddNewComponent);
									break;
								}

								if( listComponent.Count == 0 ){

									FSLogger.DebugC("list COUNT:%d1", listComponent.Count);
									break;
								}
							}
						}
						else
						{
							FSLogger.DebugC("[%s1] listComponent is not 0", m_component.ID);
						}
					}
					else
					{
						FSLogger.DebugC("[%s1] allocated items list != requested items list", m_component.ID);
					}
				}

			}

			FSLogger.DebugC("End ThreadAllocForMainThread" );

			// The finished batch leaves the queue before the next one starts through a null event,
			// also when it was skipped.
			listObj.Remove( obj );
			FSEventManager.Send((FSEventManager.Object ob) =>
			{
				CbThreadAllocForMainThread(null);
			}, null, FSEventManager.Priority.NORMAL);
		}

		/// <summary>
		/// Appends the child, bumps the ticket and keeps its new value, notifies OnAddComponent if
		/// asked, then runs the child with syncCount.
		/// </summary>
		uint AddNewComponent(Component comp, bool notify = false, int syncCount =0)
		{
			listComponent.Add(comp);
			uint t = ++ticketToAddNewComponent;

			if ( notify == true )
				OnAddComponent(comp);

			comp.Run( syncCount );
			return t;
		}

		/// <summary>
		/// Allocates one component on its own named thread, started by the constructor; Wait joins
		/// it, after which comp holds the result or null. A null parent throws before any thread
		/// starts.
		/// </summary>
		class AllocComponent
		{
			public Component comp ;
			Component parent;
			string id;
			void MAlloc()
			{

				FSThread.SetName("MAlloc." + id);

				using (new CheckTime("m_Alloc " + id))
				{
					comp = Singleton<ComponentManager>.GetInstance().Instance(id, parent);
					if (comp == null)
					{

						FSLogger.ErrorC("            > Can not alloc id : %s1", id);

					}
				}
			}
			Thread  th = null;

			public AllocComponent( string id , Component parent)
			{
				this.id = id;
				this.parent = parent;
				if ( parent == null )
				{
					throw new Exception("Component is null");
				}
				FSLogger.DebugC("Before Wait : %s1", id);
				th = new global::System.Threading.Thread(unused => MAlloc());
				th.Start();
			}

			public void Wait()
			{
				if ( parent == null )
				{
					return;
				}
				th.Join();
				FSLogger.DebugC("After Wait : %s1", comp?.ID);
			}
		}
	}
}
