// Stand-in for the Unity engine's audio: sources that play their clip for its length (nothing is
// heard), clips, and a mixer that keeps its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        public bool playOnAwake = true;
        public float spatialBlend;
        public int priority = 128;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        private bool playing;
        private bool paused;

        public float time { get; set; }

        /// <summary>True until the clip's length has played, unless it loops; a paused source is not playing.</summary>
        public bool isPlaying => playing && !paused;

        public void Play()
        {
            playing = !(clip is null);
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0;
        }

        public void Pause()
        {
            paused = playing;
        }

        public void UnPause()
        {
            paused = false;
        }

        private void Update()
        {
            if (!playing || paused)
            {
                return;
            }

            time += Time.unscaledDeltaTime * pitch;
            if (time >= clip.length)
            {
                if (loop && clip.length > 0)
                {
                    time %= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
