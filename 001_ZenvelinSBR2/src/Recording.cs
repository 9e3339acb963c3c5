using System.Collections.Generic;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// A recorded ride on a level (label) that is sent to the server as json; its value ranks it.
	/// </summary>
	[System.Serializable]
	public class Recording
	{
		/// <summary>
		/// Sent to the server as its integer: a Time recording ranks by milliseconds (lower is better), a Score one by score (higher is better).
		/// </summary>
		public enum RecordingType { Time = 0, Score = 1 }

		public string Label;
		public RecordingType Type;
		public int Score;
		public List<RecordingStep> Steps = new List<RecordingStep>();

		/// <summary>
		/// The ranking value: the score, or for Time the milliseconds of the last step.
		/// </summary>
		public int GetValue()
		{
			if (Type == RecordingType.Score)
				return Score;
			return Steps.Count > 0 ? Steps[Steps.Count - 1].TimeInMilliSec : 0;
		}
	}
}
