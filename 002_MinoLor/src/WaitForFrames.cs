using UnityEngine;

namespace MinoLor
{
    /// <summary>
    /// A CustomYieldInstruction used to wait a certain amount of frames.
    /// </summary>
    public class WaitForFrames : CustomYieldInstruction
    {
        /// <summary>
        /// The target is fixed when this is constructed, not at the first yield. Zero or negative
        /// frames never wait.
        /// </summary>
        private int _targetFrameCount;

        public WaitForFrames(int numberOfFrames)
        {
            _targetFrameCount = Time.frameCount + numberOfFrames;
        }

        public override bool keepWaiting
        {
            get => Time.frameCount < _targetFrameCount;
        }
    }
}
