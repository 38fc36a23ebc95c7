// A stand-in for the Unity engine, not the engine: animators that keep their parameters and run
// the events a host attaches, audio sources that say what plays, sprites and texts by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] private Dictionary<string, object> parameters = new Dictionary<string, object>();
        private (string trigger, float delay, Action<Animator> action)[] events = new (string, float, Action<Animator>)[0];

        /// <summary>
        /// Runs an action some scaled seconds after the trigger is set, or after the object is
        /// enabled when trigger is null, as an animation clip's event would; a host's entry.
        /// </summary>
        public void AddEvent(string trigger, float delay, Action<Animator> action)
        {
            Array.Resize(ref events, events.Length + 1);
            events[events.Length - 1] = (trigger, delay, action);
        }

        private void Fire(string trigger)
        {
            foreach (var animationEvent in events)
            {
                if (animationEvent.trigger == trigger) Engine.animationEvents.Add((this, Engine.time + animationEvent.delay, animationEvent.action));
            }
        }

        internal override void Activated()
        {
            parameters = parameters ?? new Dictionary<string, object>();
            Fire(null);
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Fire(name);
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }

        /// <summary>
        /// A bool, or whether a trigger was set since the last Rebind.
        /// </summary>
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object value) && value is bool b && b; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object value) && value is float f ? f : 0f; }

        public void Rebind() { parameters.Clear(); }
        public void Stop() { }
        public void StopPlayback() { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }

        /// <summary>
        /// Seconds the clip lasts; set by the host.
        /// </summary>
        public float length;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        /// <summary>
        /// The clip that Play last started; read by the host.
        /// </summary>
        public AudioClip Playing { get; private set; }

        [NonSerialized] private double startedAt;

        /// <summary>
        /// Seconds since Play started the clip.
        /// </summary>
        public float time { get { return (float)(Engine.time - startedAt); } }

        public void Play()
        {
            Playing = clip;
            startedAt = Engine.time;
        }

        /// <summary>
        /// Plays the clip from a new object at the position, destroyed once the clip has played.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            GameObject obj = new GameObject("One shot audio");
            obj.transform.position = position;
            AudioSource source = obj.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(obj, clip.length);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
