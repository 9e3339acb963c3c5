/*
 * Every physics step, copies transformToMatch's world position onto this object, and also its
 * rotation when MatchRotation is set.
 */
using UnityEngine;

namespace MinoLor
{
	public class MatchPosition : MonoBehaviour 
	{
		public Transform transformToMatch;
		public bool MatchRotation;

		void FixedUpdate()
		{
			transform.position = transformToMatch.position;

			if(MatchRotation)
				transform.rotation = transformToMatch.rotation;
		}
	}
}
