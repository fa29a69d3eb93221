/*
 * Central access point for audio: maps 0..1 volume settings onto exposed AudioMixer parameters in
 * decibels and sends play requests to one of two AudioSourceBatchControllers. AudioObject.Play
 * calls PlayAudio, which sends the request to the music batch when isMusic is set and to the
 * effects batch otherwise. A positive delay is first waited out in a coroutine using real time,
 * and then the same routing runs.
 */
using UnityEngine;
using UnityEngine.Audio;
using NordeTix.Logic;
using System.Collections;

namespace NordeTix.Audio
{
	public class AudioManager : JuicyManager<AudioManager>
	{
		[SerializeField]
		private AudioMixer mainAudioMixer = null;
		[SerializeField]
		private AudioSourceBatchController musicBatchController = null;
		[SerializeField]
		private AudioSourceBatchController soundEffectBatchController = null;
		[SerializeField]
		private AudioObjectCollection audioObjectCollection = null;

		/// <summary>
		/// These hold the decibels last sent to the mixer; the getters turn them back into 0..1.
		/// </summary>
		private float masterVolume = default;
		private float musicVolume = default;
		private float effectVolume = default;
		private float musicCutoffFreq = default;


		/// <summary>
		/// These strings must match the parameter names exposed in the mixer asset for SetFloat to
		/// reach them.
		/// </summary>
		private const string MASTER_VOLUME_PROPERTY = "MasterVolume";
		private const string MUSIC_VOLUME_PROPERTY = "MusicVolume";
		private const string MUSIC_CUTOFF_FREQ = "MusicCutoffFreq";
		private const string EFFECT_VOLUME_PROPERTY = "SfxVolume";

		public float MasterVolume
		{
			get { return DbToNormalizedVolume(masterVolume); }
			set
			{
				masterVolume = NormalizedVolumeToDb(value);
				mainAudioMixer.SetFloat(MASTER_VOLUME_PROPERTY, masterVolume);
			}
		}

		public void PauseMusic()
		{
		}

		public void ResumeMusic()
		{
		}

		public float MusicVolume
		{
			get { return DbToNormalizedVolume(musicVolume); }
			set
			{
				musicVolume = NormalizedVolumeToDb(value);
				mainAudioMixer.SetFloat(MUSIC_VOLUME_PROPERTY, musicVolume);
			}
		}

		public float EffectVolume
		{
			get { return DbToNormalizedVolume(effectVolume); }
			set
			{
				effectVolume = NormalizedVolumeToDb(value);
				mainAudioMixer.SetFloat(EFFECT_VOLUME_PROPERTY, effectVolume);
			}
		}

		public float MusicCutoffFreq
		{
			get { return musicCutoffFreq; }
			// The cutoff value is stored and sent to the mixer as given, with no dB conversion.
			set
			{
				musicCutoffFreq = value;
				mainAudioMixer.SetFloat(MUSIC_CUTOFF_FREQ, musicCutoffFreq);
			}
		}

		public AudioObjectCollection AudioObjects
		{
			get { return audioObjectCollection; }
		}

		public void PlayAudio(AudioClip audioClip, float pitch, float volume, float timeDelay, AudioObject audioObject)
		{
			if (timeDelay > 0)
				StartCoroutine(PlayAudioWithDelay(audioClip, pitch, volume, timeDelay, audioObject));
			else
			{
				if (audioObject.isMusic)
					musicBatchController.PlayAudioClip(audioClip, false, pitch, volume, audioObject);
				else
					soundEffectBatchController.PlayAudioClip(audioClip, false, pitch, volume, audioObject);
			}
		}

		#region Volume normalization methods
		/// <summary>
		/// Linear map from 0..1 to -80..0 dB, e.g. 0.5 gives -40 dB; Mathf.Lerp clamps its t, so
		/// 1.5 gives 0 dB.
		/// </summary>
		private float NormalizedVolumeToDb(float normalizedVolume)
		{
			return Mathf.Lerp(-80.0f, 0.0f, normalizedVolume);
		}

		private float DbToNormalizedVolume(float dbVolume)
		{
			// InverseLerp clamps too, so any stored value at or below -80 reads back as 0.
			return Mathf.InverseLerp(-80.0f, 0.0f, dbVolume);
		}
		#endregion

		#region Play audio with delay
		private IEnumerator PlayAudioWithDelay(AudioClip audioClip, float pitch, float volume, float timeDelay, AudioObject audioObject)
		{
			yield return new WaitForSecondsRealtime(timeDelay);
			// Calling back with a zero delay reuses the music/effects routing once the wait is
			// over.
			PlayAudio(audioClip, pitch, volume, 0, audioObject);
		}
		#endregion
	}
}
