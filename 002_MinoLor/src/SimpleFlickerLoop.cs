/*
 * While enabled, toggles the target renderer on and off each LoopDurationInSec, optionally
 * remembering its enabled state in OnEnable and restoring it in OnDisable.
 */
using UnityEngine;

namespace MinoLor
{
	public class SimpleFlickerLoop : MonoBehaviour 
	{
		[Tooltip("One Loop is the duration for each phase. Example: 0.05f means 20 changes per second = 10 flickers per second.")]
		public float LoopDurationInSec = 0.05f;
		public Renderer TargetRenderer;
		public bool MemorizeInitialState = true;
		public bool ResetOnDisable = true;

		protected bool initalState;

        protected float deltaTime;

		public void OnEnable()
		{
			if(MemorizeInitialState)
				initalState = TargetRenderer.enabled;
			
			deltaTime = 0f;
		}

		public void Update()
		{
			deltaTime += Time.deltaTime;

			// The timer resets to zero instead of subtracting the duration, so leftover time is
			// dropped; any frame longer than the duration toggles exactly once.
			if(deltaTime > LoopDurationInSec)
			{
				deltaTime = 0f;
				TargetRenderer.enabled = !TargetRenderer.enabled;
			}
		}

		public void OnDisable()
		{
			if(ResetOnDisable)
				TargetRenderer.enabled = initalState;
		}
	}
}
