/*
 * Queue that also remembers the most recently enqueued item, returned by Last. The hiding Enqueue,
 * Dequeue and Clear keep their own count, so Last falls back to default once the final item is
 * dequeued.
 */
using System.Collections.Generic;

namespace MinoLor
{
	/// <summary>
	/// Used to easily retrieve the last ever element which was added.
	/// </summary>
	public class QueueLast<T> : Queue<T>
	{
		protected T last;
		protected int SimpleCount { get; private set; }

		public T Last()
		{
			return last;
		}

		/// <summary>
		/// These methods hide the base methods rather than override them, so calls made through a
		/// Queue&lt;T&gt; reference skip the tracking.
		/// </summary>
		new public void Enqueue(T item)
		{
			last = item;
			SimpleCount++;
			base.Enqueue(item);
		}

		new public T Dequeue()
		{
			if (SimpleCount > 0)
			{
				if (SimpleCount == 1)
					last = default(T);
				SimpleCount--;
			}
			return base.Dequeue();
		}

		new public void Clear()
		{
			last = default(T);
			SimpleCount = 0;
			base.Clear();
		}

		public QueueLast(int capacity) : base(capacity)
		{
		}
	}
}
