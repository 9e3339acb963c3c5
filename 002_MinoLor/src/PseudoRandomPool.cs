using System;
using System.Linq;
using UnityEngine;

namespace MinoLor
{
	/// <summary>
	/// https://en.wikipedia.org/wiki/Pseudorandom_binary_sequence
	/// </summary>
	[Serializable]
	public class PseudoRandomPool
	{
		/// <summary>
		/// Serialized for debugging.
		/// </summary>
		[SerializeField]
		protected int[] pool;

		[System.NonSerialized]
		protected int[] poolRatios;
		[System.NonSerialized]
		protected int[] poolOptions;

		public PseudoRandomPool()
		{
		}

		public PseudoRandomPool(int[] poolRatios, int[] poolOptions = null)
		{
			InitPool(poolRatios, poolOptions);
		}

		/// <param name="poolRatios">How many 0s and 1s in the long flow.</param>
		/// <param name="poolOptions">Description:	Index i will be replaced by the value poolOption[i]. Example a coin toss for heads or tails: poolRatios={1,1} poolOptions={-1,1} would produce a flow of -1,1,-1,1,1 MEANING -1=tails and 1=heads_</param>
		public void InitPool(int[] poolRatios, int[] poolOptions = null)
		{
			// Both arrays are kept by reference. The pool is only rebuilt if it is empty, so new
			// ratios apply after the current pool is drained.
			this.poolRatios = poolRatios;
			this.poolOptions = poolOptions;

			RefillPoolIfNecessary();
		}

		public int GetPoolSize()
		{
			if (pool != null)
				return pool.Length;
			else
				return 0;
		}

		public void RefillPoolIfNecessary()
		{
			if(pool == null || pool.Length == 0)
	        {
				RefillPool();
			}
		}

		public void RefillPool()
		{
			if (poolRatios != null)
			{
				// Ratios {2,1} fill {0,0,1}, or {opt[0],opt[0],opt[1]} with options, before
				// shuffling. Options need at least as many entries as ratios.
				pool = new int[poolRatios.Sum()];
				int currentPoolSlot = 0;
				for (int i = 0; i < poolRatios.Length; i++)
				{
					for (int j = 0; j < poolRatios[i]; j++)
					{
						if (poolOptions != null)
							pool[currentPoolSlot] = poolOptions[i];
						else
							pool[currentPoolSlot] = i;

						currentPoolSlot++;
					}
				}

				Shuffle();
			}
			else
			{
				Debug.LogWarning("Called refresh on a pool without ratios. Will do nothing!");
			}
		}

		public void Shuffle()
		{
			// Fisher-Yates shuffle. The int Range excludes its max, so k is within 0..n-1.
			int n = pool.Length; // The number of items left to shuffle (loop invariant).
			while (n > 1)
			{
				int k = UnityEngine.Random.Range(0, n);
				--n;
				int temp = pool[k];
				pool[k] = pool[n];
				pool[n] = temp;
			}
		}

		public int GetNext()
		{
			// One attempt, no filter, and int.MinValue when nothing can be drawn.
			return GetNext(1, int.MinValue, null);
		}

		/// <param name="allowedValues">You can give us a list of value we (might) return</param>
		/// <param name="attempts">Max attempts to find an allowed value. If there are not allowed values left in the pool then it refills the pool and tries again up till "attempts" times</param>
		/// <returns></returns>
		public int GetNext(int attempts, int failValue, params int[] allowedValues)
		{
			// Only refilled here when empty, so draws drain the pool until then.
			RefillPoolIfNecessary();

			while(attempts > 0)
			{
				attempts--;

				if (pool == null || pool.Length == 0)
					break;

				// Values are taken from the end so removal is a single resize.
				var last = pool[pool.Length - 1];
				if(allowedValues == null || allowedValues.Length == 0 || allowedValues.Contains(last))
				{
					Array.Resize(ref pool, pool.Length - 1);
					return last;
				}
				else if(attempts == 0)
				{
					for (int i = 0; i < pool.Length; i++)
					{
						if (allowedValues == null || allowedValues.Length == 0 || allowedValues.Contains(pool[i]))
						{
							last = pool[i];

							// Shift the values to delete the one we chose
							int[] newarray = new int[pool.Length - 1];
							Array.Copy(pool, 0, newarray, 0, i);
							if((pool.Length - i-1) > 0)
								Array.Copy(pool, i+1, newarray, i, pool.Length - i-1);
							pool = newarray;

							return last;
						}
					}
				}
				else
				{
					Shuffle();
				}
			}

			Debug.LogWarning("PseudoRandomPool.GetNext() could not find a fitting value.");
			return failValue;
		}

        #region Helpers

        public static int[] EnumToInts(Type type)
        {
            Array values = Enum.GetValues(type);
            var ints = new int[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                // Unboxing to int requires an int-backed enum; other underlying types throw
                // InvalidCastException.
                ints[i] = (int)values.GetValue(i);
            }

            return ints;
        }
        #endregion
    }
}
