/*
 * Drives one looping AudioSource through a fade-in, steady playback and a fade-out, with curve and
 * volume settings read from an AudioObject. AudioSourceBatchController creates it, calls Play or
 * Stop, and calls Update every frame while it is in the playing list. At the end of a fade-out it
 * hands itself back to that batch controller and can then start a queued AudioObject. While no
 * fade is running, Update watches for the loop wrapping and swaps in another random clip from the
 * same object.
 */
using UnityEngine;

namespace NordeTix.Audio
{
	public class AudioAnimationController
	{

		public AudioSource audioSource = null;

		private AudioObject audioObject = null;
		private float animationTime = default;
		private bool fadeIn = false;
		private bool isVolumeAnimating = false;
		private AudioSourceBatchController audioSourceBatchController = null;
		private int startingDelay = 0;
		private AudioObject queuedAudioObject = null;
		private float previousPlaybackTime = 0;


		public AudioAnimationController(AudioSource audioSource, AudioSourceBatchController audioSourceBatchController)
		{
			this.audioSource = audioSource;
			this.audioSourceBatchController = audioSourceBatchController;
		}

		public bool IsAudioObjectAlreadyPlaying(AudioObject audioObject)
		{
			// Compares by reference, so a different AudioObject asset with the same clips still
			// counts as a new request; this lets Play ignore repeat requests instead of restarting
			// the track.
			return this.audioObject == audioObject && audioSource.isPlaying;
		}

		public void Play(AudioObject audioObject)
		{
			if (IsAudioObjectAlreadyPlaying(audioObject))
				return;

			this.audioObject = audioObject;
			audioSource.clip = audioObject.AudioClips[Random.Range(0, audioObject.AudioClips.Length)];
			audioSource.spatialBlend = 0;
			audioSource.loop = true;
			audioSource.pitch = 1;
			audioSource.volume = 0;
			previousPlaybackTime = 0;

			if (audioObject.continueFromPreviousTime)
				audioSource.time = Mathf.Clamp(audioObject.timeOffset, 0, audioSource.clip.length - 0.1f);
			else
				audioSource.time = 0;

			audioSource.volume = audioObject.fadeInAC.Evaluate(0) * audioObject.Volume;

			animationTime = 0;
			fadeIn = true;
			isVolumeAnimating = true;
			audioSource.Play();
		}

		public void Stop(AudioObject audioObjectToPlayerAfterFadeOut = null)
		{
			queuedAudioObject = audioObjectToPlayerAfterFadeOut;
			animationTime = 0;
			fadeIn = false;
			isVolumeAnimating = true;
		}

		public void Pause()
		{
			audioSource.Pause();
		}

		public void UnPause()
		{
			audioSource.UnPause();
		}


		public void Update()
		{
			if (isVolumeAnimating)
			{
				// The first two Update calls on this instance while animating only count up the
				// delay; fading starts on the third.
				if (startingDelay > 1)
				{
					if (fadeIn)
					{
						audioSource.volume = audioObject.fadeInAC.Evaluate(animationTime) * audioObject.Volume;
						// animationTime is normalized 0..1 and uses unscaled time, so the fade
						// still runs when timeScale is 0; e.g. a 2 s fade at 0.016 s per frame
						// adds 0.008 per frame, about 125 frames.
						animationTime += Time.unscaledDeltaTime / audioObject.fadeInDuration;
						animationTime = Mathf.Min(animationTime, 1);
						if (animationTime >= 1)
						{
							isVolumeAnimating = false;
							audioSource.volume = audioObject.fadeInAC.Evaluate(animationTime) * audioObject.Volume;
						}
					}
					else
					{
						audioSource.volume = audioObject.fadeOutAC.Evaluate(animationTime) * audioObject.Volume;
						animationTime += Time.unscaledDeltaTime / audioObject.fadeOutDuration;
						animationTime = Mathf.Min(animationTime, 1);
						if (animationTime >= 1)
						{
							isVolumeAnimating = false;

							// Saving the position lets a later Play resume here when
							// continueFromPreviousTime is set.
							audioObject.timeOffset = audioSource.time;
							audioSource.Stop();
							// The slot is returned before the queued object plays, so that Play
							// can take this same free controller.
							audioSourceBatchController.OnAudioAnimationControllerFinished(this);
							audioSource.clip = null;

							if (queuedAudioObject != null)
							{
								queuedAudioObject.Play();
								queuedAudioObject = null;
							}
						}
					}
				}
				else
				{
					startingDelay++;
				}

			}
			else
			{
				// Check if audio repeated and play another one from collection
				if (audioSource.time < previousPlaybackTime)
				{
					int random = Random.Range(0, audioObject.AudioClips.Length);
					audioSource.clip = audioObject.AudioClips[random];
					if (audioSource.time == 0)
						audioSource.Play();
				}
			}

			previousPlaybackTime = audioSource.time;
		}
	}
}
