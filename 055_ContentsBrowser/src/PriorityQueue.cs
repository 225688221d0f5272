using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
	/// <summary>
	/// Priority queue.
	/// </summary>
	public class PriorityQueue<T>
	{
		/// <summary>
		/// fun(a, b) returning true makes a move above b on insertion; it is used unchanged in the
		/// sift loops below.
		/// </summary>
		private Func<T, T, bool> fun;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentsBrowser.PriorityQueue`1"/> class.
		/// </summary>
		/// <param name="func">Func.</param>
		public PriorityQueue(Func<T, T, bool> func)
		{
			this.fun = func;
		}

		/// <summary>
		/// Add the specified objects and t.
		/// </summary>
		/// <param name="objects">Objects.</param>
		/// <param name="t">T.</param>
		public void Add(ref T[] objects, T t)
		{
			int index = objects.Length; //push back。

			// 1. 어레이에 값 추가.
			Array.Resize(ref objects, index + 1);
			objects[index] = t;

			// 2. 값이 리프에 추가되었으므로 바로 다음 페어런트 검사
			for (; index > 0 && Compare(objects[index], objects[(index - 1) >> 1]); index = (index - 1) >> 1)
			{
				this.Swap(objects, index, (index - 1) >> 1); //2로 나눔.
			}
		}

		/// <summary>
		/// Add the specified objects and t.
		/// </summary>
		/// <param name="objects">Objects.</param>
		/// <param name="t">T.</param>
		public void Add(List<T> objects, T t)
		{
			// The new item is appended as the last leaf and then moved up toward the root.
			int index = objects.Count; //push back。
			objects.Add(t);
			try
			{
				// 2. 값이 리프에 추가되었으므로 바로 다음 페어런트 검사
				for (; index > 0 && Compare(objects[index], objects[(index - 1) >> 1]); index = (index - 1) >> 1)
				{
					Swap(objects, index, (index - 1) >> 1); //2로 나눔.
				}
			}
			catch (Exception e)
			{
				// On a comparison exception the item stays in the list at the position reached so
				// far.
				CBLogger.Instance.Error("objects.Count = {0}, index = {1}", objects.Count, index);
				CBLogger.Instance.Error("Exception information = {0}", e.Message);
			}
		}

		/// <summary>
		/// Top the specified objects.
		/// </summary>
		/// <param name="objects">Objects.</param>
		public T Top(T[] objects)
		{
			// The root holds the top item; an empty array throws IndexOutOfRangeException.
			return objects[0];
		}

		/// <summary>
		/// Top the specified objects.
		/// </summary>
		/// <param name="objects">Objects.</param>
		public T Top(List<T> objects)
		{
			// An empty list throws ArgumentOutOfRangeException.
			return objects[0];
		}

		/// <summary>
		/// Deletes the top.
		/// </summary>
		/// <param name="objects">Objects.</param>
		public void DeleteTop(T[] objects)
		{
			int index = 0;
			// The slot is cleared to default(T), not removed, so the array keeps its length.
			int lastIndex = objects.Length - 1;

			try
			{
				// 1. 루트와 마지막 리프 교체.
				this.Swap(objects, index, lastIndex);
				// 2. 마지막 리프 삭제.
				objects[lastIndex] = default(T);

				// 3. 교체한 자식과 그 옆 자식 비교.

				for (int targetIndex = (index << 1) + 1; targetIndex < lastIndex; index = targetIndex, targetIndex = (index << 1) + 1)
				{
					// Of two children, the right one is taken when Compare(right, left) holds.
					if ((targetIndex + 1) < lastIndex && Compare(objects[targetIndex + 1], objects[targetIndex]))
					{
						++targetIndex;
					}
					//부모 자식 비교.
					if (Compare(objects[targetIndex], objects[index]) != true)
						break;
					//serching 부모 자식 비교.
					this.Swap(objects, index, targetIndex);
				}
			}
			catch (Exception e)
			{
				CBLogger.Instance.Error("Exception position is : {0} / {1}", index, objects.Length);
				CBLogger.Instance.Error("Exception information = {0}", e.Message);
			}
		}

		/// <summary>
		/// Deletes the top.
		/// </summary>
		/// <param name="objects">Objects.</param>
		public void DeleteTop(List<T> objects)
		{
			int index = 0;
			// On an empty list this is -1, so Swap throws; the exception is caught and logged, and
			// nothing is removed.
			int lastIndex = objects.Count - 1;

			try
			{
				// 1. 루트와 마지막 리프 교체.
				Swap(objects, 0, lastIndex);
				// 2. 마지막 리프 삭제.
				objects.RemoveAt(lastIndex);

				// 3. 부모와 자식 비교.
				int targetIndex;
				// lastIndex equals the count after removal, so only children below it are visited.
				// With 6 items before removal, index 0 checks children 1 and 2.
				for (; (index << 1) + 1 < lastIndex; index = targetIndex)
				{
					targetIndex = index;

					if (Compare(objects[(index << 1) + 1], objects[index]))
					{
						targetIndex = (index << 1) + 1;
					}

					// The right child wins only if Compare holds for it against the current target
					// (the parent or the left child).
					if ((index << 1) + 2 < lastIndex && Compare(objects[(index << 1) + 2], objects[targetIndex]))
					{
						targetIndex = (index << 1) + 2;
					}

					// 위치 변경할 필요가 없으면 종료.
					if (targetIndex == index)
					{
						break;
					}

					// 타겟 인덱스와 부모 인덱스 교체.
					Swap(objects, index, targetIndex);
				}
			}
			catch (Exception e)
			{
				CBLogger.Instance.Error("objects.Count = {0}, index = {1}", objects.Count, index);
				CBLogger.Instance.Error("Exception information = {0}", e.Message);
			}

		}

		/// <summary>
		/// Swap the specified objects, indexA and indexB.
		/// </summary>
		/// <param name="objects">Objects.</param>
		/// <param name="indexA">Index a.</param>
		/// <param name="indexB">Index b.</param>
		private void Swap(T[] objects, int indexA, int indexB)
		{
			T temp = objects[indexA];
			objects[indexA] = objects[indexB];
			objects[indexB] = temp;
		}

		/// <summary>
		/// Swap the specified objects, indexA and indexB.
		/// </summary>
		/// <param name="objects">Objects.</param>
		/// <param name="indexA">Index a.</param>
		/// <param name="indexB">Index b.</param>
		private static void Swap(List<T> objects, int indexA, int indexB)
		{
			T temp = objects[indexA];
			objects[indexA] = objects[indexB];
			objects[indexB] = temp;
		}

		/// <summary>
		/// Compare the specified A and B.
		/// </summary>
		/// <returns><c>true</c>, if A and B, <c>false</c> otherwise.</returns>
		/// <param name="A">A.</param>
		/// <param name="B">B.</param>
		private bool Compare(T A, T B)
		{
			return fun(A, B);
		}
	}
}
