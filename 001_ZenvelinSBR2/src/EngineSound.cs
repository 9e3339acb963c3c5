using UnityEngine;
using MinoLor;
using MinoLor.Tweening;
using System.Collections.Generic;
using DG.Tweening;

namespace Zenvelin.SBR2
{
	public class EngineSound : MonoBehaviour
	{
		[Header("Idle")]
		public AudioClip IdleLoopClip;
		public float RampDownIdleTime;

		[Header("Roar")]
		public AudioClip[] Roars;

		[System.Serializable]
		public class Ramp
		{
			public AudioClip RampClip;
			[UnityEngine.Serialization.FormerlySerializedAs("RampLoop")]
			public AudioClip RampLoopClip;
			public float RampDownTime;
		}

		[Header("RampDown")]
		public AudioClip RampDownClip;

		[Header("Ramps")]
		public Ramp[] Ramps;

		public bool Muted;
		[Header("SoundControls")]
		[Range(0, 1)]
		public float MasterVolume = 1;
		[Range(0, 2)]
		public float MasterPitch = 1;
		[Range(0, 1)]
		public float AirPitch = 0.2f;

		[Header("AudioSources")]
		public AudioSource AudioA;
		public AudioSource AudioB;
		public AudioSource AudioRoar0;
		public AudioSource AudioRoar1;
		protected int currentRoarAudio;

		protected AudioSource tmpCurrentAudioSource;

		protected Tween tmpAudioFadeOutTween;
		protected Tween tmpAudioFadeInTween;

		[Header("State")]
		protected bool isStateDefined;

		[System.NonSerialized]
		public bool BikeGroundContact;
		protected bool tmpBikeGroundContact;
		[System.NonSerialized]
		public bool BikePaused;
		[System.NonSerialized]
		public bool BikeGasPedal;
		protected bool tmpBikeGasPedal;

		[System.NonSerialized]
		public Vector2 BikeGlobalVelocity;
		protected Queue<Vector2> tmpBikeLocalVelocities = new Queue<Vector2>(tmpVelocitiesAmount);
		protected const int tmpVelocitiesAmount = 5;
		protected Vector2 tmpBikeGlobalVelocity;

		[System.NonSerialized]
		public Vector2 BikeLocalVelocity;
		protected Vector2 tmpBikeLocalVelocity;

		[System.NonSerialized]
		public bool BikeIsTurned;
		protected bool tmpBikeIsTurned;

		[System.NonSerialized]
		public float BikeAirTime;
		protected float tmpBikeAirTime;
		protected InputASR bikeAirPitch = new InputASR(0, 1, 0.2f, 0);

		[System.NonSerialized]
		public float BikeGroundTime;

		protected int tmpCurrentRamp;

		protected float tmpRoar0Volume;
		protected float tmpRoar1Volume;

		public float MasterVolumeMuted
        {
			get
            {
				if (Muted)
					return 0f;
				else
					return MasterVolume;
            }
        }

		public void UpdateState(bool bikeHasGroundContact, bool bikeIsGasPedalDown, Vector2 bikeGlobalVelocity, Vector2 bikeLocalVelocity, bool bikeIsTurned, bool muted, bool engineSound)
		{
			// Muted is overwritten on every call, so setting the field directly lasts only until
			// the next update.
			Muted = muted || !engineSound;

			tmpBikeGroundContact = BikeGroundContact;
			BikeGroundContact = bikeHasGroundContact;

			tmpBikeGasPedal = BikeGasPedal;
			BikeGasPedal = bikeIsGasPedalDown;

			// On the first call after a reset the queue is refilled with five zero samples, so
			// Peek always has a value and the first change reads as current velocity minus zero.
			if (!isStateDefined)
			{
				tmpBikeLocalVelocities.Clear();
				for (int i = 0; i < tmpVelocitiesAmount; ++i)
				{
					tmpBikeLocalVelocities.Enqueue(Vector2.zero);
				}
			}

			tmpBikeGlobalVelocity = BikeGlobalVelocity;
			BikeGlobalVelocity = bikeGlobalVelocity;

			tmpBikeLocalVelocity = BikeLocalVelocity;
			tmpBikeLocalVelocities.EnqueueWithLimit(bikeLocalVelocity, tmpVelocitiesAmount);
			BikeLocalVelocity = bikeLocalVelocity;

			tmpBikeIsTurned = BikeIsTurned;
			BikeIsTurned = bikeIsTurned;

			tmpBikeAirTime = BikeAirTime;
			// Air time grows by Time.deltaTime each call off the ground and drops to zero on
			// contact. The landing check below reads the previous value, tmpBikeAirTime.
			BikeAirTime = BikeGroundContact ? 0f : BikeAirTime + Time.deltaTime;
			bikeAirPitch.On = BikeAirTime > 0;
			bikeAirPitch.Update();

			BikeGroundTime = BikeGroundContact ? BikeGroundTime + Time.deltaTime : 0f;

			// The first call after a reset only records state. The previous values are not yet
			// meaningful for detecting edges.
			if (isStateDefined && !BikePaused)
			{
				bool losingGas = false;
				bool gainingGas = false;
				bool stayingIdle = false;
				bool rampDown = false;

				// Gas pedal control changes.
				if (tmpBikeGasPedal && !BikeGasPedal)
				{
					losingGas = true;
				}
				if (!tmpBikeGasPedal && BikeGasPedal)
				{
					gainingGas = true;
					stayingIdle = true;
				}

				// State changes.
				if (tmpBikeAirTime > 0.2f && BikeGroundContact)
				{
					if (BikeGasPedal)
					{
						// Back on the ground and still on the gas? Onwards.
						gainingGas = true;
					}
					else
					{
						// They were flying but not on the gas
						if (tmpCurrentRamp > 2)
						{
							// They were almost at full speed? Then do a rampdown so we don't revert back to idle when hitting the ground where the engine is constant already.
							rampDown = true;
						}
						else
						{
							// If they weren't at full speed then make them idle again.
							losingGas = true;
						}
					}
				}

				if (tmpBikeIsTurned != BikeIsTurned)
				{
					gainingGas = true;
					// Get a roar for the flip.
					stayingIdle = true;
				}
				// A sharp reversal counts as an impact, for example y going from -3 to +2 (a
				// change of 5, more than 4) or x going from +3 to -2. It re-rolls the ramp only
				// while the gas is down.
				if (tmpBikeGlobalVelocity.y < 0 && BikeGlobalVelocity.y > 0 && (BikeGlobalVelocity.y - tmpBikeGlobalVelocity.y) > 4
				||	tmpBikeGlobalVelocity.x > 0 && BikeGlobalVelocity.x < 0 && (tmpBikeGlobalVelocity.x - BikeGlobalVelocity.x > 4))
				{
					if (bikeIsGasPedalDown)
					{
						gainingGas = true;
					}
				}

				if (losingGas)
				{ 
					audioFadeTo(IdleLoopClip, 0.1f, 0.1f, true, 0f, 1f, MasterVolumeMuted);
				}

				if (gainingGas)
				{
					// The speed bands for the ramp index are below 6, then 6 to 10, 10 to 16, 16
					// to 24, and 24 and up. Ramps must hold at least five entries or this indexing
					// goes out of range.
					int rampIndex = 0;
					if (BikeLocalVelocity.x < 6f)
					{
						rampIndex = 0;
					}
					if (BikeLocalVelocity.x >= 6f && BikeLocalVelocity.x < 10f)
					{
						rampIndex = 1;
					}
					if (BikeLocalVelocity.x >= 10f  && BikeLocalVelocity.x < 16f)
					{
						rampIndex = 2;
					}
					if (BikeLocalVelocity.x >= 16f && BikeLocalVelocity.x < 24f)
					{
						rampIndex = 3;
					}
					if (BikeLocalVelocity.x >= 24f)
					{
						rampIndex = 4;
					}

					tmpCurrentRamp = rampIndex;
					audioFadeTo(Ramps[rampIndex].RampClip, 0.01f, 0.2f, false, 0f, 1f, MasterVolumeMuted);
				}
				else if (rampDown)
                {
					audioFadeTo(RampDownClip, 0.01f, 0.2f, false, 0f, 1f, MasterVolumeMuted);
				}

				if (stayingIdle)
                {
					// Roars alternate between the two sources. Both are stopped first, so only one
					// roar plays at a time.
					currentRoarAudio = (currentRoarAudio + 1) % 2;
					if (currentRoarAudio == 0)
                    {
						AudioRoar0.Stop();
						AudioRoar1.Stop();
						tmpRoar0Volume = UnityEngine.Random.Range(0.6f, 0.8f);
						AudioRoar0.PlayOneShot(Roars.PickRandomFrom(), tmpRoar0Volume * MasterVolumeMuted);
					}
					else if (currentRoarAudio == 1)
					{
						AudioRoar0.Stop();
						AudioRoar1.Stop();
						tmpRoar1Volume = UnityEngine.Random.Range(0.6f, 0.8f);
						AudioRoar1.PlayOneShot(Roars.PickRandomFrom(), tmpRoar1Volume * MasterVolumeMuted);
					}
				}

				// Transition between ramps if the first one ends.
				updateRamp();

				// Gas control
				if (bikeAirPitch.IsActive)
				{
					// The air pitch scales with the ASR value. For example, with AirPitch 0.2, a
					// Value of 1 and MasterPitch 1, the pitch is 1.2.
					audioPitchEngine((1 + AirPitch * bikeAirPitch.Value) * MasterPitch);
				}
				else
				{
					audioPitchEngine(MasterPitch);
				}
			}

			// Volumes are reapplied on every call, including while paused, so mute changes take
			// effect at once.
			isStateDefined = true;
			AudioA.volume = MasterVolumeMuted;
			AudioB.volume = MasterVolumeMuted;
			AudioRoar0.volume = tmpRoar0Volume * MasterVolumeMuted;
			AudioRoar1.volume = tmpRoar1Volume * MasterVolumeMuted;
		}

		public void SetPaused(bool pause)
        {
			if (BikePaused != pause)
			{
				BikePaused = pause;
				if (BikePaused)
				{
					audioPause();
				}
				// Resuming restarts each source that still holds a clip.
				if (!BikePaused)
				{
					audioPlay();
				}
			}
		}

		public void ResetState()
		{
			// The next UpdateState then reseeds the velocity history and skips transitions.
			isStateDefined = false;
			audioStop();
		}

		public Vector2 CalcBikeLocalVelocityChange()
        {
			if (!isStateDefined)
				return Vector2.zero;
			// Compares against the oldest queued sample, about tmpVelocitiesAmount (5) calls back,
			// so the result is the local velocity change over that window. Before the first
			// UpdateState it returns zero because the queue may be empty.
			return BikeLocalVelocity - tmpBikeLocalVelocities.Peek();
        }

		/// <summary>
		/// Advances the rise on the active source. A playing ramp clip is followed by the next ramp
		/// clip once it nearly ends, or by its own loop clip when airborne or slow (below 3). The
		/// last ramp always moves to its loop. A ramp's loop clip moves on to the next ramp clip once
		/// grounded and faster than 3; the last ramp's loop, idle and rampdown never advance.
		/// </summary>
		protected void updateRamp()
        {
			if (tmpCurrentAudioSource == null)
				return;

			int playingRampIndex = -1;
			if (tmpCurrentAudioSource.clip != null)
			{
				for (int i = 0; i < Ramps.Length; i++)
				{
					if (Ramps[i].RampClip == tmpCurrentAudioSource.clip || (Ramps[i].RampLoopClip == tmpCurrentAudioSource.clip && i + 1 < Ramps.Length))
					{
						playingRampIndex = i;
						break;
					}
				}
			}

			if (playingRampIndex >= 0 && BikeGasPedal)
			{
				bool isLoopFinished = false;

				// A looping ramp clip moves on as soon as the bike is grounded and faster than 3.
				bool loopAndFinished = tmpCurrentAudioSource.loop && BikeAirTime == 0 && BikeLocalVelocity.x > 3f;
				bool notLoopedAndEndReached = !tmpCurrentAudioSource.loop && tmpCurrentAudioSource.TimeLeft() < 0.1f;
				isLoopFinished = loopAndFinished || notLoopedAndEndReached;

				if (isLoopFinished)
				{
					if (playingRampIndex + 1 < Ramps.Length)
					{
						if (BikeAirTime > 0 || BikeLocalVelocity.x < 3f)
						{
							audioFadeTo(Ramps[playingRampIndex].RampLoopClip, 0.1f, 0.2f, true, 0f, 1f, MasterVolumeMuted);
						}
						else
						{
							audioFadeTo(Ramps[playingRampIndex + 1].RampClip, 0.1f, 0.2f, false, 0f, 1f, MasterVolumeMuted);
						}
					}
					else
					{
						audioFadeTo(Ramps[playingRampIndex].RampLoopClip, 0.1f, 0.2f, true, 0f, 1f, MasterVolumeMuted);
					}
				}
			}
		}

		protected void audioPitchEngine(float pitchValue)
        {
			// The idle clip keeps the plain master pitch, so air pitch affects only rev clips.
			if (AudioA.clip != IdleLoopClip)
			{
				AudioA.pitch = pitchValue;
			}
			else
            {
				AudioA.pitch = MasterPitch;
			}

			if (AudioB.clip != IdleLoopClip)
			{
				AudioB.pitch = pitchValue;
			}
			else
			{
				AudioB.pitch = MasterPitch;
			}

			AudioRoar0.pitch = pitchValue;
			AudioRoar1.pitch = pitchValue;
		}

		/// <summary>
		/// Crossfades by fading out the current source and swapping to the other, A or B. The faded
		/// source's clip is cleared when its fade completes, so updateRamp and pause only see live
		/// clips. The source fades in to the given volume.
		/// </summary>
		protected void audioFadeTo(AudioClip clip, float outDuration, float inDuration, bool loop = false, float delay = 0, float pitch = 1, float volume = 1)
		{
			if (tmpCurrentAudioSource == null)
			{
				tmpCurrentAudioSource = AudioA;
			}

			// Any running fade-out is killed before a new one starts. Its OnComplete then does not
			// run, so a source mid-fade keeps its clip.
			UtilsDoTween.KillIfActive(tmpAudioFadeOutTween);
			if (tmpCurrentAudioSource.clip != null)
			{
				var source = tmpCurrentAudioSource;
				tmpAudioFadeOutTween = tmpCurrentAudioSource.DOFade(0, outDuration).OnComplete(()=> {
					source.clip = null;
				});
			}

			tmpCurrentAudioSource = tmpCurrentAudioSource == AudioA ? AudioB : AudioA;

			UtilsDoTween.KillIfActive(tmpAudioFadeInTween);
			tmpCurrentAudioSource.clip = clip;
			tmpCurrentAudioSource.volume = 0;
			tmpCurrentAudioSource.loop = loop;

			// Pitch has to be set before playing because dynamic pitching is not synced between the two audio sources.
			// Unity bug. See here: https://docs.unity3d.com/Manual/class-AudioSource.html
			// -> "When using Dynamic Pitch, pitch levels may become out of sync across multiple audio sources. To hear if this is happening in a project, use the DSP Clock in the Audio Debug window"

			tmpCurrentAudioSource.pitch = pitch;

			if (delay > 0)
			{
				tmpCurrentAudioSource.PlayDelayed(delay);
			}
			else
			{
				tmpCurrentAudioSource.Play();
			}
			tmpAudioFadeInTween = tmpCurrentAudioSource.DOFade(volume, inDuration);
		}

		protected void audioStop()
		{
			if (AudioA.clip != null)
				AudioA.Stop();
			AudioA.clip = null;
			if (AudioB.clip != null)
				AudioB.Stop();
			AudioB.clip = null;
		}

		protected void audioPause()
		{
			if (AudioA.clip != null)
				AudioA.Pause();
			if (AudioB.clip != null)
				AudioB.Pause();
		}

		protected void audioPlay()
		{
			if (AudioA.clip != null)
				AudioA.Play();
			if (AudioB.clip != null)
				AudioB.Play();
		}

		/// <summary>
		/// Killing the tweens keeps them from touching sources after this object is destroyed.
		/// </summary>
		protected void OnDestroy()
        {
			UtilsDoTween.KillIfActive(tmpAudioFadeInTween);
			UtilsDoTween.KillIfActive(tmpAudioFadeOutTween);
		}
	}
}
