/*
 * Rotates Target about LocalAxis by one full turn every LoopDurationInSec; Direction -1 reverses
 * the turn and 0 stops it.
 */
using System;
using UnityEngine;

namespace MinoLor
{
	public class SimpleRotateLoop : MonoBehaviour 
	{
		public float LoopDurationInSec = 10f;
		public Transform Target;
		public Vector3 LocalAxis;
		[Range(-1,1)]
		public int Direction = 1;

		public void Update()
		{
			// Example: with a 10 s duration and 0.02 s frames, each frame turns 0.72 degrees.
			Target.transform.Rotate(LocalAxis, 360f * (Time.deltaTime/LoopDurationInSec) * Direction);
		}
	}
}
