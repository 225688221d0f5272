/*
 * Runs submitted delegates one at a time, first in first out, on a dedicated thread started by the
 * constructor. Task appends under autolock and releases a semaphore shared by all instances and
 * capped at 100, once per entry. The thread drains the list with the same count-matching scheme as
 * CommandManager's worker, taking one extra count per job while more remain, and logs any job's
 * exception so later jobs still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA2.Core
{
	internal class ComponentControlThread
	{
		static readonly Semaphore sem = new Semaphore(0, 100);
		static bool escape = false;

		internal delegate void task(object obj);
		private class taskObject
		{
			public task job = null;
			public object obj = null;
			public taskObject(task job, object obj)
			{
				this.job = job;
				this.obj = obj;
			}
		}

		object autolock = new object();
		List<taskObject> taskList = new List<taskObject>();

		internal ComponentControlThread()
		{
			Thread TT = new Thread((unused => WorkingThread()));
			TT.Start();
		}

		/// <summary>
		/// If Release fails at 100 pending counts, the failure is only logged and the job stays
		/// listed, to run when the thread next drains the list.
		/// </summary>
		public void Task(task job, object obj)
		{
			lock (autolock)
			{
				taskList.Add(new taskObject(job, obj));
			}
			try
			{
				sem.Release();
			}
			catch (Exception ex)
			{
				FSLogger.Error(ex);
			}
		}



		/***************************************************/
		void WorkingThread()
		{
			FSThread.SetName("ComponentControlThread");
			while (true)
			{
				sem.WaitOne();
				if (escape) return;

				taskObject item = null;
				while (true)
				{
					lock (autolock)
					{
						if (taskList.Count <= 0) break;
						item = taskList[0];
						taskList.RemoveAt(0);

						if (taskList.Count > 0)
							sem.WaitOne(0);
					}

					using (new CheckTime("Working..." + item.job.Method.Name))
					{
						try
						{
							item.job(item.obj);
						}
						catch (Exception ex)
						{
							FSLogger.Exception(ex);
						}
					}
				}
			}
		}
	}
}
