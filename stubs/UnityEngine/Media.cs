// Stand-in for the Unity engine (not Unity itself): sound, animation and what is drawn. Nothing is
// heard or drawn; each keeps the state the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank clip: a name and a length.</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;

        /// <summary>Playing ends once a clip that does not loop has run its length.</summary>
        public bool isPlaying => playing && clip != null && (loop || World.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            playing = true;
            startedAt = World.unscaledTime;
        }

        public void Stop() => playing = false;

        void OnDisable() => Stop();

        /// <summary>Plays nothing; the host can read which clips were asked for.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => World.clipsAtPoint.Add(clip);
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        /// <summary>What the host's animation clips switch: a parameter's state turns a part on or off.</summary>
        internal string[] driven = new string[0];
        internal Behaviour[] parts = new Behaviour[0];

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            int i = Array.IndexOf(driven, name);
            if (i >= 0 && parts[i] != null) parts[i].enabled = value;
        }
        /// <summary>A trigger reads as true once set, since no state machine consumes it here.</summary>
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public class Camera : Behaviour { }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class CanvasGroup : Behaviour
    {
        float a = 1f;
        /// <summary>Kept within 0..1, as the engine keeps it.</summary>
        public float alpha { get => a; set => a = Mathf.Clamp01(value); }
    }
}
