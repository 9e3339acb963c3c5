using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// Moves Target (by default its parent) through the Path points, given as offsets from where
    /// the target starts, over and over at Speed units per second; deactivating this object stops
    /// the movement (see PickupInLevel.Magnetize).
    /// </summary>
    public class MovementOnPathInLevel : MonoBehaviour
    {
        public Transform Target;
        public Vector3[] Path = new Vector3[0];
        public float Speed = 1f;

        protected Vector3 startPosition;
        protected int nextPoint;

        public void Awake()
        {
            if (Target == null)
            {
                Target = transform.parent;
            }
            startPosition = Target.localPosition;
        }

        public void Update()
        {
            if (Path.Length == 0)
            {
                return;
            }
            Vector3 toNext = startPosition + Path[nextPoint] - Target.localPosition;
            float step = Speed * Time.deltaTime;
            if (toNext.magnitude <= step)
            {
                Target.localPosition = startPosition + Path[nextPoint];
                nextPoint = (nextPoint + 1) % Path.Length;
            }
            else
            {
                Target.localPosition += toNext * (step / toNext.magnitude);
            }
        }
    }
}
