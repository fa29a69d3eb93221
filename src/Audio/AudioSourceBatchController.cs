/*
 * Keeps a fixed pool of child AudioSources created in Awake and hands them out for playback. With
 * isAnimated set, each source is wrapped in an AudioAnimationController that this component
 * updates every frame and that returns itself to the pool when its fade-out ends. Otherwise
 * sources are handed out directly, and finished ones are reclaimed only when the next
 * PlayAudioClip call runs.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

namespace NordeTix.Audio
{
	public class AudioSourceBatchController : MonoBehaviour
	{

		#region Variables
		/// <summary>
		/// Sets how many child sources are built; with zero, every play request finds nothing free
		/// and no sound plays.
		/// </summary>
		[SerializeField]
		private int numberOfAudioSources = default;
		[SerializeField]
		private int priority = 180;
		[SerializeField]
		private int minDistance = 1;
		[SerializeField]
		private int maxDistance = 100;
		[SerializeField]
		private AudioMixerGroup outputAudioMixerGroup = null;
		/// <summary>
		/// Only the collections for the chosen mode are created; the other pair stays null.
		/// </summary>
		[SerializeField]
		private bool isAnimated = false;

		// For regular audio sources
		private Stack<AudioSource> availableAudioSources = null;
		private List<AudioSource> playingAudioSources = null;

		// For animated audio slots
		private Stack<AudioAnimationController> availableAudioAnimationControllers = null;
		private List<AudioAnimationController> playingAudioAnimationControllers = null;
		#endregion

		private void Awake()
		{
			Initialize();
		}

		#region Private
		private void Initialize()
		{
			if (isAnimated)
			{
				availableAudioAnimationControllers = new Stack<AudioAnimationController>();
				playingAudioAnimationControllers = new List<AudioAnimationController>();
			}
			else
			{
				availableAudioSources = new Stack<AudioSource>(numberOfAudioSources);
				playingAudioSources = new List<AudioSource>(numberOfAudioSources);
			}

			AudioSource audioSource;
			for (int i = 0; i < numberOfAudioSources; i++)
			{
				GameObject newGameObject = new GameObject("AudioSource_" + (i + 1));
				// Passing false keeps the default local transform, so every source sits at this
				// object's position.
				newGameObject.transform.SetParent(gameObject.transform, false);
				audioSource = newGameObject.AddComponent<AudioSource>();
				audioSource.playOnAwake = false;
				audioSource.outputAudioMixerGroup = outputAudioMixerGroup;
				audioSource.priority = priority;
				audioSource.minDistance = minDistance;
				audioSource.maxDistance = maxDistance;

				if (isAnimated)
					availableAudioAnimationControllers.Push(new AudioAnimationController(audioSource, this));
				else
					availableAudioSources.Push(audioSource);
			}
		}

		private void Update()
		{
			if (isAnimated)
			{
				for (int i = 0; i < playingAudioAnimationControllers.Count; i++)
				{
					playingAudioAnimationControllers[i].Update();
				}
			}
		}

		private void RefreshPlayingAudioSources()
		{
			// Walking backwards keeps RemoveAt from shifting entries that have not been checked
			// yet.
			for (int i = playingAudioSources.Count - 1; i >= 0; i--)
			{
				if (playingAudioSources[i].isPlaying == false)
				{
					playingAudioSources[i].clip = null;
					availableAudioSources.Push(playingAudioSources[i]);
					playingAudioSources.RemoveAt(i);
				}
			}
		}

		public void OnAudioAnimationControllerFinished(AudioAnimationController controller)
		{
			availableAudioAnimationControllers.Push(controller);
			playingAudioAnimationControllers.Remove(controller);
		}
		#endregion


		public void PlayAudioClip(AudioClip audioClip, bool loop, float pitch, float volume, AudioObject audioObject)
		{
			if (isAnimated)
			{
				if (availableAudioAnimationControllers.Count > 0)
				{
					var controller = availableAudioAnimationControllers.Pop();
					playingAudioAnimationControllers.Add(controller);
					// Only the AudioObject reaches the controller; the clip, loop, pitch and
					// volume arguments are unused here, since the controller picks its own clip
					// and fades to the object's volume.
					controller.Play(audioObject);
				}
				else
				{
					// With a one-slot batch already busy, e.g. track A playing when B is
					// requested, A fades out and B plays in the freed slot; larger full batches
					// drop the request.
					if (numberOfAudioSources == 1)
						playingAudioAnimationControllers[0].Stop(audioObject);
				}
			}
			else
			{
				// Finished sources are reclaimed first; if none are free after that, the clip is
				// not played.
				RefreshPlayingAudioSources();

				AudioSource source = null;
				if (availableAudioSources.Count > 0)
				{
					source = availableAudioSources.Pop();
					playingAudioSources.Add(source);

					source.clip = audioClip;
					source.spatialBlend = 0;
					source.loop = loop;
					source.pitch = pitch;
					source.volume = volume;
					// Pooled sources are reused, so playback is rewound to the start.
					source.time = 0;
					source.Play();
				}
			}
		}
	}
}
