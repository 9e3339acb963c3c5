/*
 * Stretches the journal horizontally to match the screen aspect, in edit mode too because of
 * ExecuteAlways. Update rescales only when the aspect has changed by more than 0.01. OnEnable
 * clears the stored aspect to force a rescale, and OnDisable restores unit scale.
 */
using UnityEngine;

namespace Zenvelin.SBR2
{
    [ExecuteAlways]
    public class MenuJournalScaler : MonoBehaviour
    {
        public GameObject Journal;
        public float JournalAspectRatioRef = 1.71f;
        
        protected float previousAspect;   
        
        protected void OnEnable()
        {
            previousAspect = 0f;
            Update();
        }

        protected void Update()
        {
            float aspect = (float)Screen.width / (float)Screen.height;
            if (Mathf.Abs(aspect - previousAspect) > 0.01f)
            {
                previousAspect = aspect;

                // Example: a 1920×1080 screen gives an aspect of about 1.778, so the x-scale is
                // about 1.04.
                float factor = aspect / JournalAspectRatioRef;
                Journal.transform.localScale = new Vector3(factor, 1.09f, 1);
            }
        }
        
        protected void OnDisable()
        {
            Journal.transform.localScale = Vector3.one;
        }
    }
}
