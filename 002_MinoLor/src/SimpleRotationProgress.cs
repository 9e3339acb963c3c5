/*
 * Each frame, sets Target's local rotation by interpolating Euler angles from MinAngle to MaxAngle
 * along LocalAxis by Progress. The angles are offset from a base angle that can be taken on enable
 * and restored on disable.
 */
using UnityEngine;

namespace MinoLor
{
	public class SimpleRotationProgress : MonoBehaviour 
	{
		[Range(0,1)]
		public float Progress;
		public float MinAngle;
		public float MaxAngle = 45f;
		public Vector3 LocalAxis = Vector3.forward;
		public Transform Target;

		public Vector3 LocalBaseAngle = Vector3.zero;
		public bool UpdateBaseAngleOnEnable = true;
		public bool ResetToBaseAngleOnDisable = true;

		protected float lastProgress = -1f;

		public void Awake()
		{
			if(Target == null)
				Target = transform;
		}

		public void OnEnable()
		{
			if(UpdateBaseAngleOnEnable)
				LocalBaseAngle = Target.localRotation.eulerAngles;
		}

		public void Update()
		{
			lastProgress = Progress;
			// Example: base (0,90,0), axis forward, MinAngle 0, MaxAngle 45 and Progress 0.5 give
			// Euler (0,90,22.5).
			Vector3 from = LocalBaseAngle + LocalAxis * MinAngle;
			Vector3 to = LocalBaseAngle + LocalAxis * MaxAngle;
			Target.transform.localRotation = Quaternion.Euler(from + (to-from) * Progress);
		}

		public void OnDisable()
		{
			// Resets to the stored base angle, which is the rotation seen at the last OnEnable
			// when UpdateBaseAngleOnEnable is set.
			if(ResetToBaseAngleOnDisable)
				Target.localRotation = Quaternion.Euler(LocalBaseAngle);
		}
	}
}
