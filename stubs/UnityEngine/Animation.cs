// Stand-in for the Unity engine's animation and particle systems: an Animator or legacy Animation
// plays the AnimationClip the start gave for a trigger or state and fires its AnimationEvents by
// function name on its GameObject; a ParticleSystem keeps its particles as data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent animationEvent)
        {
            events.Add(animationEvent);
        }
    }

    /// <summary>Advances one clip and fires the events whose time has come.</summary>
    internal sealed class ClipPlayer
    {
        private AnimationClip clip;
        private float time;

        public bool Playing => !(clip is null);

        public void Play(AnimationClip newClip)
        {
            clip = newClip;
            time = -1e-4f;
        }

        public void Stop()
        {
            clip = null;
        }

        public void Advance(GameObject target, float delta)
        {
            if (clip is null)
            {
                return;
            }

            AnimationClip playing = clip;
            float from = time;
            time = Math.Min(time + delta, playing.length);
            foreach (AnimationEvent animationEvent in playing.events.ToArray())
            {
                if (animationEvent.time > from && animationEvent.time <= time && clip == playing)
                {
                    EngineHost.SendMessage(target, animationEvent.functionName, null);
                }
            }

            // Each clip plays once and stops at its end, with no looping or blending, unlike
            // Unity's clips and states.
            if (clip == playing && time >= playing.length)
            {
                clip = null;
            }
        }
    }

    public enum AnimatorUpdateMode
    {
        UnscaledTime = 1
    }

    public class Animator : Behaviour
    {
        /// <summary>Clips by the trigger or state name that starts them.</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();

        public AnimatorUpdateMode updateMode;

        private readonly ClipPlayer player = new ClipPlayer();

        public void SetTrigger(string name)
        {
            Play(name);
        }

        /// <summary>
        /// This and the next two setters ignore their arguments here, unlike Unity, where
        /// parameters drive the controller's transitions; SetTrigger just plays the clip of that
        /// name.
        /// </summary>
        public void ResetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void Play(string stateName)
        {
            AnimationClip clip = clips.Find(c => c.name == stateName);
            if (clip != null)
            {
                player.Play(clip);
            }
        }

        private void Update()
        {
            player.Advance(gameObject, updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;

        private readonly ClipPlayer player = new ClipPlayer();

        public bool isPlaying => player.Playing;

        public bool Play()
        {
            if (clip is null)
            {
                return false;
            }

            player.Play(clip);
            return true;
        }

        public void Stop()
        {
            player.Stop();
        }

        private void Update()
        {
            player.Advance(gameObject, Time.deltaTime);
        }
    }

    public enum ParticleSystemSimulationSpace
    {
        World = 1
    }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
        }

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
        }

        /// <summary>Reads and writes through to its system.</summary>
        public struct MainModule
        {
            internal ParticleSystem system;

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get { return system.simulationSpace; }
                set { system.simulationSpace = value; }
            }

            public int maxParticles
            {
                get { return system.maxParticles; }
                set { system.maxParticles = value; }
            }
        }

        /// <summary>
        /// Emission is a fixed ten particles a second here, unlike Unity, where the emission module
        /// sets the rate.
        /// </summary>
        private const float EmissionRate = 10f;

        public float duration = 1f;
        public bool loop;
        public float startLifetime = 1f;
        public int maxParticles = 100;
        public ParticleSystemSimulationSpace simulationSpace;
        public MinMaxGradient startColor = Color.white;

        private readonly List<Particle> particles = new List<Particle>();
        private bool playing;
        private float time;
        private float toEmit;

        public MainModule main => new MainModule { system = this };

        public bool isPlaying => playing;

        public int particleCount => particles.Count;

        public void Play()
        {
            playing = true;
            time = 0;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Clear()
        {
            particles.Clear();
        }

        /// <summary>
        /// Checks only this system, whereas Unity's IsAlive, Play, Stop and Clear include child
        /// systems by default.
        /// </summary>
        public bool IsAlive()
        {
            return playing || particles.Count > 0;
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
            {
                Vector3 origin = simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero;
                // New particles start with zero velocity, at the origin or at the transform's
                // position, unlike Unity, which applies start speed and the shape module.
                particles.Add(new Particle { position = origin, remainingLifetime = startLifetime });
            }
        }

        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, count);
            return count;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            particles.AddRange(new ArraySegment<Particle>(buffer, 0, size));
        }

        private void Update()
        {
            float delta = Time.deltaTime;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle particle = particles[i];
                particle.remainingLifetime -= delta;
                particle.position += particle.velocity * delta;
                if (particle.remainingLifetime <= 0)
                {
                    particles.RemoveAt(i);
                }
                else
                {
                    particles[i] = particle;
                }
            }

            if (playing)
            {
                toEmit += EmissionRate * delta;
                Emit((int)toEmit);
                toEmit -= (int)toEmit;
                time += delta;
                if (time >= duration && !loop)
                {
                    playing = false;
                }
            }
        }
    }
}
