// Stand-in for the game engine: sound, particles, cameras, text meshes and the immediate-mode GUI.
// Nothing is rendered or heard: a sound that starts writes one line naming its clip, and the labels
// that a frame's OnGUI drew are kept for the host to print.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        double startedAt;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;

        // True until a clip that doesn't loop has run its length.
        public bool isPlaying => playing && clip != null && (loop || Time.now - startedAt < clip.length);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Time.now;
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop() => playing = false;
    }

    // It plays on enable, unless told not to; it is alive while it plays and for its particles' lifetime after it stops,
    // or after a duration that doesn't loop has ended. It has no child systems.
    public class ParticleSystem : Component
    {
        public float duration = 5f, lifetime = 5f;
        public bool loop = true, playOnAwake = true;
        bool playing;
        double startedAt, endedAt = double.NegativeInfinity;

        internal override void OnActive()
        {
            awake = true;
            if (playOnAwake) Play();
        }

        public bool isPlaying => playing && (loop || Time.now < startedAt + duration);

        public void Play()
        {
            playing = true;
            startedAt = Time.now;
        }

        public void Stop(bool withChildren = true)
        {
            if (playing) endedAt = isPlaying ? Time.now : startedAt + duration;
            playing = false;
        }

        public bool IsAlive(bool withChildren = true) =>
            isPlaying || Time.now < (playing ? startedAt + duration : endedAt) + lifetime;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
    }

    public static class GUILayout
    {
        // The labels drawn in this frame's OnGUI, in order.
        public static readonly List<string> labels = new List<string>();
        public static void BeginArea(Rect screenRect) { }
        public static void Label(string text) => labels.Add(text);
        public static void EndArea() { }
    }
}
