using UnityEngine;
using MinoLor;
using System.Collections.Generic;

namespace Zenvelin.SBR2
{
	// Reqorded state at a given time.
	[System.Serializable]
	public class RecordingStep
	{
		/// <summary>
		/// The number of milli seconds.
		/// 
		/// Note: We're not using a float or decimal because a float is only reliably repeatable up to 2 ms.
		/// </summary>
		[SerializeField]
		protected int t;
		[SerializeField]
		protected int x;
		[SerializeField]
		protected int y;
		[SerializeField]
		protected int z;
		[SerializeField]
		protected int r;

		// Mechanic events getter and setter for ints are required for serialization!
		[SerializeField]
		protected int[] ms;
		[SerializeField]
		protected int[] me;
		[SerializeField]
		protected int[] mx;

		// These values are specified in milliseconds to allow more consistency (floats are unreliable with 1ms precission).
		public int TimeInMilliSec
		{
			get => t;
			set => t = value;
		}

		public float TimeInSec
		{
			get => t / 1000f;
			// Time is rounded to the nearest millisecond. Example: 2.0004 s stores 2000 and 2.0006
			// s stores 2001.
			set => t = Mathf.RoundToInt(value * 1000);
		}

		public float X
		{
			get => x / 1000f;
			// Positions are stored as whole thousandths, so anything finer than 0.001 is lost.
			// Example: 1.2345 becomes 1235 and reads back as 1.235.
			set => x = Mathf.RoundToInt(value * 1000);
		}
		public float Y
		{
			get => y / 1000f;
			set => y = Mathf.RoundToInt(value * 1000);
		}
		public float Z
		{
			get => z / 1000f;
			set => z = Mathf.RoundToInt(value * 1000);
		}

		public float Rotation
		{
			get => r / 1000f;
			// Rotation keeps the same thousandth precision as position. Example: 90.0004 stores
			// 90000.
			set => r = Mathf.RoundToInt(value * 1000);
		}

		public int[] StartedMechanicEventsAsInt
		{
			get => ms;
			set => ms = value;
		}

		public int[] EndedMechanicEventsAsInt
		{
			get => me;
			set => me = value;
		}

		public int[] MechanicExecutedEventsAsInt
		{
			get => mx;
			set => mx = value;
		}

		public RecordingStep(float timeInSec, float posX, float posY, float posZ, float rotation, IList<Mechanic> startMechanicEvents, IList<Mechanic> endMechanicEvents, IList<Mechanic> executeMechanicEvents)
		{
			// Mechanic values are stored as ints because the serialized fields are int arrays. An
			// empty list gives an empty array, and the event checks then report false.
			int[] listStarts = new int[startMechanicEvents.Count];
			for (int i = 0; i < startMechanicEvents.Count; i++)
			{
				listStarts[i] = (int)startMechanicEvents[i];
			}

			int[] listEnds = new int[endMechanicEvents.Count];
			for (int i = 0; i < endMechanicEvents.Count; i++)
			{
				listEnds[i] = (int)endMechanicEvents[i];
			}

			int[] listExecutes = new int[executeMechanicEvents.Count];
			for (int i = 0; i < executeMechanicEvents.Count; i++)
			{
				listExecutes[i] = (int)executeMechanicEvents[i];
			}

			init(timeInSec, posX, posY, posZ, rotation, listStarts, listEnds, listExecutes);
		}

		public RecordingStep(float timeInSec, float posX, float posY, float posZ, float rotation, int[] startMechanicEvents, int[] endMechanicEvents, int[] executeMechanicEvents)
		{
			// The arrays are kept as given, not copied, so the caller still shares them with this
			// step.
			init(timeInSec, posX, posY, posZ, rotation, startMechanicEvents, endMechanicEvents, executeMechanicEvents);
		}

		public RecordingStep Copy()
		{
			// Copy round-trips through the float setters. The arrays are passed by reference, so
			// the copy and the original share ms, me and mx. The Add methods replace the array
			// instead of changing it, so adding to one side leaves the other unchanged.
			return new RecordingStep(TimeInSec, X, Y, Z, Rotation, ms, me, mx);
		}

		protected void init(float timeInSec, float posX, float posY, float posZ, float rotation, int[] startMechanicEvents, int[] endMechanicEvents, int[] executeMechanicEvents)
		{
			TimeInSec = timeInSec;

			X = posX;
			Y = posY;
			Z = posZ;

			Rotation = rotation;

			ms = startMechanicEvents;
			me = endMechanicEvents;
			mx = executeMechanicEvents;
		}

		public bool TimeEquals(RecordingStep step)
		{
			// Compares the stored integers rather than floats, so two steps whose times round to
			// the same millisecond count as equal.
			return this.TimeInMilliSec == step.TimeInMilliSec;
		}

		public bool HasMechanicEvents()
		{
			// All three arrays must be non-null here and in every other accessor. The constructors
			// store whatever arrays they are given without checking.
			return ms.Length > 0 || me.Length > 0 || mx.Length > 0;
		}

		public bool HasStartMechanicEvents()
		{
			return this.ms.Length > 0;
		}

		/// <summary>
		/// Non allocating method to check if this step has the given event
		/// </summary>
		/// <param name="mechanic"></param>
		/// <returns></returns>
		public bool HasStartMechanicEvent(Mechanic mechanic)
		{
			return HasStartMechanicEvent((int)mechanic);
		}

		public bool HasStartMechanicEvent(int mechanicAsInt)
		{
			// A linear scan with no allocation. It is fine for the short per-step event lists that
			// the Add methods build.
			for (int i = 0; i < ms.Length; i++)
			{
				if (ms[i] == mechanicAsInt)
				{
					return true;
				}
			}
			return false;
		}

		public bool AddStartMechanicEvent(Mechanic mechanic)
		{
			int mechanicInt = (int)mechanic;

			// Keeps the start events free of duplicates. Adding a mechanic that is already present
			// returns false and changes nothing.
			if (!ms.Contains(mechanicInt))
			{
				// Grows the array by exactly one element, so it always holds no spare slots and
				// Length is the event count.
				int[] newList = new int[ms.Length + 1];
				for (int i = 0; i < ms.Length; i++)
				{
					newList[i] = ms[i];
				}
				newList[ms.Length] = mechanicInt;
				ms = newList;
				return true;
			}

			return false;
		}

		/// <summary>
		/// CAUTION: Allocates an array!
		/// </summary>
		/// <returns></returns>
		public Mechanic[] GetStartMechanicEvents()
		{
			Mechanic[] events = new Mechanic[ms.Length];
			for (int i = 0; i < ms.Length; i++)
			{
				events[i] = (Mechanic)ms[i];
			}
			return events;
		}

		public bool HasEndMechanicEvents()
		{
			return me.Length > 0;
		}

		/// <summary>
		/// Non allocating method to check if this step has the given event
		/// </summary>
		/// <param name="mechanic"></param>
		/// <returns></returns>
		public bool HasEndMechanicEvent(Mechanic mechanic)
		{
			return HasEndMechanicEvent((int)mechanic);
		}

		public bool HasEndMechanicEvent(int mechanicAsInt)
		{
			for (int i = 0; i < me.Length; i++)
			{
				if (me[i] == mechanicAsInt)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// CAUTION: Allocates an array!
		/// </summary>
		/// <returns></returns>
		public Mechanic[] GetEndMechanicEvents()
		{
			Mechanic[] events = new Mechanic[me.Length];
			for (int i = 0; i < me.Length; i++)
			{
				events[i] = (Mechanic)me[i];
			}
			return events;
		}

		public bool AddExecuteMechanicEvent(Mechanic mechanic)
		{
			int mechanicInt = (int)mechanic;
			// Same duplicate rule as AddStartMechanicEvent, applied to the executed events.
			if (!mx.Contains(mechanicInt))
			{
				int[] newList = new int[mx.Length + 1];
				for (int i = 0; i < mx.Length; i++)
				{
					newList[i] = mx[i];
				}
				newList[mx.Length] = mechanicInt;
				mx = newList;
				return true;
			}

			return false;
		}

		public bool HasExecuteMechanicEvents()
		{
			return mx.Length > 0;
		}

		/// <summary>
		/// Non allocating method to check if this step has the given event
		/// </summary>
		/// <param name="mechanic"></param>
		/// <returns></returns>
		public bool HasExecuteMechanicEvent(Mechanic mechanic)
		{
			return HasExecuteMechanicEvent((int)mechanic);
		}

		public bool HasExecuteMechanicEvent(int mechanicAsInt)
		{
			for (int i = 0; i < mx.Length; i++)
			{
				if (mx[i] == mechanicAsInt)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// CAUTION: Allocates an array!
		/// </summary>
		/// <returns></returns>
		public Mechanic[] GetExecuteMechanicEvents()
		{
			Mechanic[] events = new Mechanic[mx.Length];
			for (int i = 0; i < mx.Length; i++)
			{
				events[i] = (Mechanic)mx[i];
			}
			return events;
		}
	}
}
