using UnityEngine;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// Plays sound effects by id (the clip "Audio/&lt;id&gt;" of the resources) on audio sources of its object,
	/// reusing a source that is not playing.
	/// </summary>
	public class SoundPlayer : MonoBehaviour
	{
		public void Play(string id)
		{
			Play(id, 1f, 0f, 1f);
		}

		public void Play(string id, float volume, float delay, float pitch)
		{
			AudioSource source = null;
			foreach (var s in GetComponents<AudioSource>())
				if (!s.isPlaying) { source = s; break; }
			if (source == null)
				source = gameObject.AddComponent<AudioSource>();

			source.clip = Resources.Load<AudioClip>("Audio/" + id);
			source.volume = volume;
			source.pitch = pitch;
			source.loop = false;
			source.PlayDelayed(delay);
		}
	}
}
