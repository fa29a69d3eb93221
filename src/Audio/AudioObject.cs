using System;
using UnityEngine;

namespace NordeTix.Audio
{
	/// <summary>
	/// Asset describing one sound: candidate clips, base volume, a pitch range and music fade
	/// settings.
	/// </summary>
	[CreateAssetMenu(fileName = "AudioObject", menuName = "NordeTix/Audio/AudioObject")]
	public class AudioObject : ScriptableObject
	{

		[Space(25)]
		public bool isMusic = false;
		[HideInInspector]
		public float fadeInDuration = 0.0f;
		[HideInInspector]
		public float fadeOutDuration = 0.0f;
		[HideInInspector]
		public bool continueFromPreviousTime = false;
		/// <summary>
		/// Not serialized, so the resume position is lost between sessions and starts at zero.
		/// </summary>
		[NonSerialized]
		public float timeOffset = 0.0f;

		/// <summary>
		/// Must hold at least one clip; an empty array makes the random pick throw.
		/// </summary>
		[SerializeField]
		private AudioClip[] audioClips = new AudioClip[1];
		[SerializeField, Range(0, 1)]
		private float volume = 1;
		/// <summary>
		/// x is the lower and y the upper pitch bound; the default (1,1) always plays at pitch 1.
		/// </summary>
		[SerializeField]
		private Vector2 pitchRange = Vector2.one;
		[HideInInspector]
		public AnimationCurve fadeInAC = new AnimationCurve();
		[HideInInspector]
		public AnimationCurve fadeOutAC = new AnimationCurve();

		public float Volume
		{
			get { return volume; }
		}

		public AudioClip[] AudioClips
		{
			get { return audioClips; }
		}

		public Vector2 Pitch
		{
			get { return pitchRange; }
		}

		/// <summary>
		/// Play this audio object with the mixer volume
		/// </summary>
		/// <param name="timeDelay">play audio with a delay</param>
		public void Play(float timeDelay = 0)
		{
			Play(1, timeDelay);
		}

		/// <summary>
		/// Play this audio object with volume multiplier with the mixer volume
		/// </summary>
		/// <param name="volumeMultiplier">transformed_volume = original_volume * mixer_volume * multiplier</param>
		public void Play(float volumeMultiplier, float timeDelay = 0)
		{
			// Float Random.Range is inclusive on both ends, so either bound can be picked.
			Play(volumeMultiplier, UnityEngine.Random.Range(pitchRange.x, pitchRange.y), timeDelay);
		}

		/// <summary>
		/// Play this audio object with a customized pitch
		/// </summary>
		/// <param name="volumeMultiplier">transformed_volume = original_volume * mixer_volume * multiplier</param>
		/// <param name="customPitch">pitch that is passed into the current playing audioSource on play</param>
		/// <param name="timeDelay">play audio with a delay</param>
		public void Play(float volumeMultiplier, float customPitch, float timeDelay = 0)
		{
			// Needs an AudioManager instance in the scene when called.
			AudioManager.Instance.PlayAudio(GetRandomAudioClip(), customPitch, volume * volumeMultiplier, timeDelay, this);
		}

		#region Private
		private AudioClip GetRandomAudioClip()
		{
			// Integer Random.Range excludes the upper bound, so every index stays in range.
			return audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
		}
		#endregion
	}
}
