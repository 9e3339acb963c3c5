/*
 * While Move is set, moves the object from where it was at Awake toward StartPos plus DeltaPos at
 * Speed units per second, either bouncing between the two ends or jumping back to the start each
 * time it arrives.
 */
using UnityEngine;

namespace MinoLor
{
    public class SimpleMove : MonoBehaviour
    {
        public Vector3 StartPos;
        public float Speed = 1f;
        public Vector3 DeltaPos = Vector3.up;
        public bool PingPong = true;

        public bool Move;

		protected float t;

		protected bool forward = true;

		void Awake()
		{
			StartPos = transform.position;
		}

		void Update()
		{
			if (Move)
			{
                if (forward)
				{
	                // t is the fraction of the path covered, so dividing by the path length turns
	                // speed into a fraction per second. Speed 1, a DeltaPos of length 2 and a 0.5
	                // second frame add 0.25 to t.
	                t += (Time.deltaTime * Speed) / (DeltaPos.magnitude);
	                if (t >= 1f)
	                {
	                	if (PingPong)
	                	{
	                    	t = 1f;
	                		forward = !forward;
	                    }
	                    else
	                    {
	                    	t = 0f;
	                    }
	                }
	            }
				else
				{
	                t -= (Time.deltaTime * Speed) / (DeltaPos.magnitude);
	                if (t <= 0f)
	                {
	                    t = 0f;
	                    forward = !forward;
	                }
	            }

	            transform.position = Vector3.Lerp(StartPos, StartPos + DeltaPos, t);
			}
		}

	    /// <summary>
	    /// Unchecking Move in the Inspector after some progress snaps the object back to StartPos.
	    /// </summary>
	    void OnValidate()
	    {
			if (!Move && t > 0.001f)
			{
				transform.position = StartPos;
				t = 0f;
			}
	    }
    }
}
