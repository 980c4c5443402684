// Stand-in for the Unity engine, written for this project: animation, particles, sound, materials,
// renderers and cameras as plain state. Nothing is drawn or heard; art is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimationBlendMode
    {
        Blend,
        Additive
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1f;
        public AnimationBlendMode blendMode;
        public float weight;
        internal bool playing;
        internal float startTime;

        public string name
        {
            get { return clip.name; }
        }

        public float length
        {
            get { return clip.length; }
        }

        public float time
        {
            get { return playing ? (Time.time - startTime) * speed : 0f; }
        }
    }

    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip };
            if (this.clip == null)
            {
                this.clip = clip;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return states.TryGetValue(name, out state) ? state : null;
            }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state == null ? null : state.clip;
        }

        public bool isPlaying
        {
            get
            {
                foreach (string name in states.Keys)
                {
                    if (IsPlaying(name))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            if (state == null || !state.playing)
            {
                return false;
            }
            return state.clip.wrapMode == WrapMode.Loop || state.time < state.length;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null)
            {
                return false;
            }
            foreach (AnimationState other in states.Values)
            {
                if (other != state && other.blendMode == AnimationBlendMode.Blend)
                {
                    other.playing = false;
                    other.weight = 0f;
                }
            }
            Start(state);
            return true;
        }

        public void CrossFade(string name)
        {
            Play(name);
        }

        /// <summary>
        /// The fade length is ignored and the clip starts at once, just as Play does, stopping the
        /// other Blend-mode states on the spot; Unity instead fades the clip in over fadeLength
        /// while the others fade out.
        /// </summary>
        public void CrossFade(string name, float fadeLength)
        {
            Play(name);
        }

        public void Blend(string name)
        {
            Blend(name, 1f);
        }

        public void Blend(string name, float targetWeight)
        {
            Blend(name, targetWeight, 0.3f);
        }

        /// <summary>
        /// The fade length is ignored and the weight jumps straight to targetWeight, whereas Unity
        /// eases the weight toward it over fadeLength.
        /// </summary>
        public void Blend(string name, float targetWeight, float fadeLength)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                if (!IsPlaying(name))
                {
                    Start(state);
                }
                state.weight = targetWeight;
            }
        }

        private static void Start(AnimationState state)
        {
            state.playing = true;
            state.startTime = Time.time;
            state.weight = 1f;
        }

        public void Stop()
        {
            foreach (AnimationState state in states.Values)
            {
                state.playing = false;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.playing = false;
            }
        }

        internal override Component CloneComponent()
        {
            Animation copy = (Animation)base.CloneComponent();
            copy.states = new Dictionary<string, AnimationState>();
            foreach (KeyValuePair<string, AnimationState> pair in states)
            {
                copy.states[pair.Key] = new AnimationState { clip = pair.Value.clip, speed = pair.Value.speed, blendMode = pair.Value.blendMode };
            }
            return copy;
        }
    }

    public class Animator : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        private bool playing;
        private float startSizeMultiplier = 1f;
        private float rateOverTime;
        private float due;
        public float time;
        public bool playOnAwake;

        /// <summary>How many particles were emitted in all, by Emit and by Play (one each).</summary>
        public int particleCount;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float startSizeMultiplier
            {
                get { return system.startSizeMultiplier; }
                set { system.startSizeMultiplier = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>The emission rate; none unless the scene gives one.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float rateOverTime
            {
                get { return system.rateOverTime; }
                set { system.rateOverTime = value; }
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        /// <summary>A playing system emits at its rate each frame, as a looping one does.</summary>
        internal void Simulate(float dt)
        {
            if (!playing)
            {
                return;
            }
            due += rateOverTime * dt;
            for (; due >= 1f; due -= 1f)
            {
                Emit(1);
            }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public bool isStopped
        {
            get { return !playing; }
        }

        /// <summary>
        /// particleCount counts one particle for each Play, as a running total that never falls; in
        /// Unity particleCount is the number of particles alive at that moment.
        /// </summary>
        public void Play()
        {
            playing = true;
            particleCount++;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>Emits particles: one ray along the system's forward finds what they hit, and the
        /// system's own object gets OnParticleCollision with it.</summary>
        public void Emit(int count)
        {
            particleCount += count;
            RaycastHit hit;
            if (gameObject.activeInHierarchy && Physics.Raycast(new Ray(transform.position, transform.forward), out hit, float.PositiveInfinity))
            {
                Engine.SendToObject(gameObject, "OnParticleCollision", hit.collider.gameObject);
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool playing;
        private float startTime;

        /// <summary>How many times a sound was started on this source.</summary>
        public int playCount;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            playCount++;
        }

        /// <summary>
        /// The clip argument is ignored: only playCount rises, isPlaying is left as it was and
        /// nothing is heard, while Unity plays the given clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            playCount++;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader and never null; Unity returns null when no shader of that
        /// name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "Material" : shader.name;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }

        public Color GetColor(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? (Color)value : new Color(1f, 1f, 1f, 1f);
        }

        public void SetTexture(string name, Texture value)
        {
            properties[name] = value;
        }

        public Texture GetTexture(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? (Texture)value : null;
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public float GetFloat(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? (float)value : 0f;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth;
        public float endWidth;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Empty body, so nothing is combined, whereas Unity merges the static meshes under the
        /// root into batches.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Warnings go to standard output exactly like Log, with nothing to tell them apart; Unity
        /// marks them as warnings in its console.
        /// </summary>
        public static void LogWarning(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
